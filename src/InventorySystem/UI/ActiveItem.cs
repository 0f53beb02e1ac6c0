using System;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

namespace InventorySystem.UI
{
	public class ActiveItem : MonoBehaviour
	{
		[SerializeField] Image imageIcon;
		private Item heldItem;
		// Start is called before the first frame update
		void Start()
		{
			if (!this.imageIcon)
			{
				throw new InvalidOperationException("ImageIcon Object not set");
			}
		}

		/// <summary>
		/// The hover sound plays only when the sprite changes; a null item hides the icon but keeps
		/// this object active.
		/// </summary>
		public void UpdateActiveItem(Item item)
		{
			this.gameObject.SetActive(true);
			// The held item is the selected one that its ItemController offers in a dialogue.
			if (heldItem) heldItem.ItemWasSelected = false;
			heldItem = item;
			if (item) item.ItemWasSelected = true;
			if (item)
			{
				if (this.imageIcon.sprite != item.icon)
				{
					RuntimeManager.PlayOneShot("event:/Interaction/interaction_optionhover");
				}
				this.imageIcon.gameObject.SetActive(true);
				this.imageIcon.sprite = item.icon;
			}
			else
			{
				this.imageIcon.gameObject.SetActive(false);
			}
		}
	}
}
