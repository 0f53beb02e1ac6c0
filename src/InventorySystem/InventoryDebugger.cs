/*
 * Inspector helper for testing the inventory: it mirrors the active item each frame, gives
 * itemForPlayer once when push is ticked, and removes any listed item whose Pop box is ticked.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace InventorySystem
{
	public class InventoryDebugger : MonoBehaviour
	{
		[SerializeField] private Item readOnly_activeItem;

		[Header("Give item to player")]
		[SerializeField] private Item itemForPlayer;
		[SerializeField] private bool push = false;

		[Header("Take item from player")]
		[SerializeField] List<ItemEntry> inventory;

		[System.Serializable]
		private class ItemEntry
		{
			public string name;
			public Item Item;
			public bool Pop;
		}

		void Start()
		{
			//* inventory not loaded on first frame (Awake vs Start)
			ReadInventory();
			// Subscribed after the first read so later changes rebuild the list; OnDestroy removes
			// the handler.
			InventoryManager.Instance.OnInventoryChanged += ReadInventory;
		}

		private void OnDestroy()
		{
			InventoryManager.Instance.OnInventoryChanged -= ReadInventory;
		}

		void ReadInventory()
		{
			// Rebuilding resets every Pop box to false.
			inventory = InventoryManager.Instance.Items.Select(i => new ItemEntry() { name = i.name, Item = i, Pop = false })
				.ToList();
		}

		void Update()
		{
			readOnly_activeItem = InventoryManager.Instance.GetActiveItem();

			var newInventory = new List<ItemEntry>(inventory);
			// Where runs lazily over the copied list.
			var itemsToPop = newInventory.Where(ie => ie.Pop);

			foreach (var item in itemsToPop)
			{
				InventoryManager.Instance.Remove(item.Item);
			}

			if (push)
			{
				// Cleared before the add, so one tick gives exactly one item.
				push = false;
				InventoryManager.Instance.Add(itemForPlayer);
			}
		}
	}
}
