/*
 * Item data asset: id keys catalog lookups and NPC questions, and ItemWasSelected and
 * itemWasDropped are runtime flags set by ActiveItem and ItemController.
 */
using System;
using UnityEngine;

namespace InventorySystem
{
	/// <summary>
	/// ScriptableObject to store items.
	/// </summary>
	[System.Serializable]
	[CreateAssetMenu(fileName = "New Item", menuName = "Item/Create New Item")]
	public class Item : ScriptableObject
	{
		public int id; 
		public string itemName;

		public Sprite icon;

		public bool ItemWasSelected;
		public GameObject model;
		public bool itemWasDropped;

		public string itemDescription;
	}
}
