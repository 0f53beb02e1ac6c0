using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

namespace InventorySystem
{
	/// <summary>
	/// Static class that provides access to all <see cref="Item"/>s held in the resource folder.
	/// </summary>
	public static class InventoryCatalog
	{
		private static List<Item> allItems;

		public static ReadOnlyCollection<Item> AllItems => allItems.AsReadOnly();

		static InventoryCatalog()
		{
			allItems = Resources.LoadAll<Item>("Items/").ToList();
		}

		/// <summary>
		/// Finds an item with the given ID in the Resources folder.
		/// </summary>
		/// <param name="itemID">ID to look for.</param>
		/// <returns>The <see cref="Item"/> with that ID, or null if there is none.</returns>
		public static Item GetItem(int itemID)
		{
			return allItems.Find(item => item.id == itemID);
		}

	}
}
