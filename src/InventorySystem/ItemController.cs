/*
 * Lets the selected item be offered to an NPC: while its item is selected and a dialogue plays,
 * pressing E asks the NPC about the item id. On a true reply the item is marked dropped and
 * removed, and the inventory closes either way.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

namespace InventorySystem
{
	public class ItemController : MonoBehaviour
	{

		[SerializeField] private Item item;
		/// <summary>
		/// Static, so it is shared by all item controllers.
		/// </summary>
		private static bool isItemChosen;
		
		private void Start()
		{
			item.ItemWasSelected = false;
			item.itemWasDropped = false;
		}

		public void Update()
		{
			if (item.ItemWasSelected)
			{
				CheckItemInteraction();
			}
		}

		private void CheckItemInteraction()
		{
			if (DialogueManager.GetInstance().isDialoguePlaying && Input.GetKeyDown(KeyCode.E) && !isItemChosen)
			{
				isItemChosen = true;
				if ((DialogueIntegrate.AskNpcAboutItem(item.id)))
				{
					RuntimeManager.PlayOneShot("event:/Inventory/inventory_itemselect");
					item.ItemWasSelected = false;
					item.itemWasDropped = true;
					InventoryManager.Instance.Remove(item);
				}
				InventoryManager.Instance.CloseInventory(true);
				DialogueManager.GetInstance().RestartReactingOnInteract();
				isItemChosen = false;
			}
		}
	}
}
