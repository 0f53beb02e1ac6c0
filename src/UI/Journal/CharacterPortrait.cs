/*
 * Selectable journal entry for one character. Assigning Data loads the sprite at Characters/<name>
 * from Resources and shows the name. Selecting it plays a sound, raises OnSelectedCharacterChanged
 * with itself, turns the first child text black and shows the highlight. Deselecting calls
 * Recolor, which turns that text white and hides the highlight; Recolor is public, so other code
 * can reset a portrait the same way.
 */
using System;
using FMODUnity;
using TMPro;
using UI.Journal.Logic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace UI.Journal
{
    public class CharacterPortrait : Selectable
    {
        [SerializeField]
        private TextMeshProUGUI textObject;
        [SerializeField] public Image imageObject;
        [SerializeField] 
        private Image highlightObject;
        
        [SerializeField] private JournalCharacterData data;
        public event Action<CharacterPortrait> OnSelectedCharacterChanged;

        public JournalCharacterData Data
        {
            get => data;
            set
            {
                data = value;
                Debug.Log(value);
                // Resources.Load returns null when no sprite exists at that path, which leaves the
                // image without a sprite.
                imageObject.sprite = Resources.Load<Sprite>($"Characters/{data.name}");
                textObject.text = data.name;
                
            }
        }
        
        public override void OnSelect(BaseEventData eventData)
        {
            RuntimeManager.PlayOneShot("event:/Journal/journal_selectcharacter");
            base.OnSelect(eventData);
            // The event fires before this portrait's own recolor and highlight, so handlers run
            // while it still has its previous look.
            OnSelectedCharacterChanged?.Invoke(this);
            GetComponentInChildren<TextMeshProUGUI>().color = Color.black;
            highlightObject.gameObject.SetActive(true);
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            Recolor();
        }

        public void Recolor()
        {
            GetComponentInChildren<TextMeshProUGUI>().color = Color.white;
            highlightObject.gameObject.SetActive(false);
        }
    }
}
