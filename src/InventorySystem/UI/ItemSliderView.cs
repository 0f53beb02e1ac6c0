/*
 * Horizontal strip of item frames: Start creates one frame per catalog item, SetContent assigns
 * sprites and clamps the index, and SetItemFrameLayout tweens each frame so the current one sits
 * at x = 0, raised by centerVerticalOffset. currentIndex is -1 when there are no items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace InventorySystem.UI
{
	public class ItemSliderView : MonoBehaviour
	{
		public int CurrentIndex => this.currentIndex;

		[SerializeField] public ItemFrame prefab;

		[SerializeField] private float padding;
		[SerializeField] float moveDelaySeconds = 0.2f;
		[SerializeField] float centerVerticalOffset;

		private List<ItemFrame> itemFrames = new List<ItemFrame>();
		private int currentIndex;
		private float itemWidth;


		private List<Item> items;


		void Awake()
		{
			// Frame spacing is the prefab Image's width plus padding.
			this.itemWidth = prefab.GetComponent<Image>().rectTransform.rect.width;
		}

		void Start()
		{
			float positionX = this.itemWidth + this.padding;

			// allocate space for all possible items, cant be added during gameplay
			for (int i = 0; i < InventoryCatalog.AllItems.Count; i++)
			{
				var config = new
				{
					parent = this.transform,
					position = new Vector3(positionX * i, i == 0 ? this.centerVerticalOffset : 0, 0)
				};

				var itemFrame = Instantiate(prefab, config.parent);
				itemFrames.Add(itemFrame);

				itemFrame.transform.localPosition = config.position;
			}
		}

		public void SetContent(List<Item> items)
		{
			for (int i = 0; i < itemFrames.Count; i++)
			{
				if (i < items.Count)
				{
					itemFrames[i].SetItemSprite(items[i].icon);
				}
				else
				{
					itemFrames[i].SetItemSprite(null);
				}
			}

			// Example: index 4 with 3 items clamps to 2; with 0 items the index becomes -1.
			this.currentIndex = items.Count == 0 ? -1 : Math.Clamp(this.currentIndex, 0, items.Count - 1);
			this.items = items;
		}

		public void SetItemFrameLayout()
		{
			float positionX = this.padding + this.itemWidth;

			for (var i = 0; i < this.itemFrames.Count; i++)
			{
				// Example: with width 100, padding 20 and current index 2, frame 0 targets x =
				// -240 and frame 2 sits at x = 0 with the vertical offset.
				var relativeDistance = i - this.currentIndex;
				var target = new Vector3(relativeDistance * positionX, 0, 0);
				if (relativeDistance == 0)
				{
					target.y = this.centerVerticalOffset;
				}

				LeanTween.moveLocal(itemFrames[i].gameObject, target, this.moveDelaySeconds)
					.setEaseOutCubic();


				// Frames past the item count are hidden rather than destroyed, since the pool is
				// sized once in Start.
				if (i < items.Count)
				{
					this.itemFrames[i].gameObject.SetActive(true);
				}
				else
				{
					this.itemFrames[i].gameObject.SetActive(false);
				}
			}
		}

		public void Scroll(int direction)
		{
			if (items.Count > 0)
			{
				// Clamped, not wrapped: scrolling past either end stays on the end item.
				this.currentIndex = Math.Clamp(this.currentIndex + direction, 0, this.items.Count - 1);
			}
			else
			{
				this.currentIndex = -1;
			}
			SetItemFrameLayout();
		}
	}
}
