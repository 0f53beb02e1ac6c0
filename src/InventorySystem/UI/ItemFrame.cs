/*
 * Shows one item's sprite in a slider slot; Awake throws if the Image reference is unassigned.
 */
using System.Buffers.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace InventorySystem.UI
{
	public class ItemFrame : MonoBehaviour
	{
		[SerializeField] private Image itemImage;

		private void Awake()
		{
			if (!this.itemImage)
			{
				throw new System.InvalidOperationException("Image object not set");
			}
		}

		public void SetItemSprite(Sprite sprite)
		{
			this.itemImage.sprite = sprite;
		}
	}
}
