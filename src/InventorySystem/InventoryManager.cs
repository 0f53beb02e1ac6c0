using System;
using System.Collections.Generic;
using InventorySystem.UI;
using UnityEngine;

namespace InventorySystem
{
	/// <summary>
	/// The player's items in the order they were added. Opening, closing and the held item go
	/// through the scene's InventoryUI.
	/// </summary>
	public class InventoryManager : MonoBehaviour
	{
		public static InventoryManager Instance { get; private set; }

		[SerializeField] private InventoryUI inventoryUI;
		private readonly List<Item> items = new List<Item>();

		public IReadOnlyList<Item> Items => items;

		public event Action OnInventoryChanged;

		private void Awake()
		{
			Instance = this;
		}

		public void Add(Item item)
		{
			items.Add(item);
			OnInventoryChanged?.Invoke();
		}

		public void Remove(Item item)
		{
			items.Remove(item);
			OnInventoryChanged?.Invoke();
		}

		public Item GetActiveItem() => inventoryUI.GetActiveItem();

		public void OpenInventory(bool instantly = false, bool keepOpen = false) => inventoryUI.OpenInventory(instantly, keepOpen);

		public void CloseInventory(bool instantly = false) => inventoryUI.CloseInventory(instantly);
	}
}
