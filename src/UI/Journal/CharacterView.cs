/*
 * Journal page for NPCs: Start loads the JSON files under Resources/NpcJournalData and pairs them
 * by index with the portrait list. Selecting a portrait fills in the name, description, portrait
 * image, status and known facts. Update keeps UI focus on a portrait, falling back to the first
 * one. ProgressTracker decides both the status shown and which info lines appear.
 */
using System.Collections.Generic;
using System.Numerics;
using Newtonsoft.Json;
using Progress;
using UI.Journal.Logic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;

namespace UI.Journal
{
	public class CharacterView : MonoBehaviour
	{
		[SerializeField] TMPro.TextMeshProUGUI npcName;
		[SerializeField] TMPro.TextMeshProUGUI npcDescription;

		[SerializeField] TMPro.TextMeshProUGUI characterInfo;
		[SerializeField] TMPro.TextMeshProUGUI npcCurrentStatus;
		[SerializeField] Image npcCurrentStatusImage;
		[SerializeField] Image npcCurrentPortraitImage;

		[SerializeField] List<CharacterPortrait> characterPortaits;

		[SerializeField] JournalCharacterData npc;

		[SerializeField] int columns;
		[SerializeField] float padding;

		[Header("Status")]
		[SerializeField] Sprite statusDeath;
		[SerializeField] Sprite statusAlive;
		[SerializeField] Sprite statusUnknown;

		float portraitTotalWidth;
		float portraitTotalHeight;

		private void OnDestroy()
		{
			// Logs the serialized npc field as JSON when the view is destroyed.
			Debug.Log(Newtonsoft.Json.JsonConvert.SerializeObject(this.npc));
		}


		void Start()
		{
			var textFiles = Resources.LoadAll<TextAsset>("NpcJournalData");
			for (int i = 0; i < this.characterPortaits.Count; i++)
			{
				// Portraits beyond the file count get no data and no selection handler.
				if (i < textFiles.Length)
				{
					var characterPortrait = this.characterPortaits[i];
					// The file order from LoadAll decides which portrait gets which character.
					characterPortrait.Data = JsonConvert.DeserializeObject<JournalCharacterData>(textFiles[i].text);
					characterPortrait.OnSelectedCharacterChanged += SetActiveCharacter;
				}
			}
		}

		private void Update()
		{
			var eventSystem = UnityEngine.EventSystems.EventSystem.current;
			var selectedObject = eventSystem.currentSelectedGameObject;

			// While a portrait holds focus, nothing is reset.
			if (selectedObject != null && selectedObject.GetComponent<CharacterPortrait>() != null)
			{
				return;
			}

			foreach (var characterPortrait in this.characterPortaits)
			{
				characterPortrait.Recolor();
			}

			// Otherwise colors are reset and focus goes to the first portrait.
			eventSystem.SetSelectedGameObject(this.characterPortaits[0].gameObject);
		}

		void SetActiveCharacter(CharacterPortrait characterPortrait)
		{
			this.npcName.text = characterPortrait.Data.name;
			this.npcDescription.text = characterPortrait.Data.description;
			this.npcCurrentPortraitImage.sprite = characterPortrait.imageObject.sprite;
			
			// A true state for currentStatusKnowledge shows the death status; anything else shows
			// alive.
			if (ProgressTracker.Instance.GetState(characterPortrait.Data.currentStatusKnowledge))
			{
				SetStatusDeath();
			}
			else
			{
				SetStatusAlive();
			}

			DisplayKnowledge(characterPortrait);

			this.HighlightPortrait(characterPortrait);
		}


		void HighlightPortrait(CharacterPortrait cp)
		{
		}



		void DisplayKnowledge(CharacterPortrait characterPortrait)
		{
			// Starts from an empty string, so each selection replaces the previous character's
			// facts.
			var characterDataCharacterInfo = "";

			this.characterInfo.text = characterDataCharacterInfo;

			foreach (var info in characterPortrait.Data.characterInfo)
			{

				var knowledge = info.requiredKnowledge;

				if (ProgressTracker.Instance.HasKnowledge(knowledge))
				{
					// Each known fact is followed by two line breaks, separating the entries.
					this.characterInfo.text += info.text + "\n \n";
				}
			}
		}


		void SetStatusDeath()
		{
			this.npcCurrentStatus.text = "Death";
			this.npcCurrentStatusImage.sprite = this.statusDeath;
		}

		void SetStatusAlive()
		{
			this.npcCurrentStatus.text = "Alive";
			this.npcCurrentStatusImage.sprite = this.statusAlive;
		}

		void SetStatusUnknown()
		{
			this.npcCurrentStatus.text = "Unknown";
			this.npcCurrentStatusImage.sprite = this.statusUnknown;
		}
	}
}
