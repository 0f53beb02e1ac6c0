/*
 * Shows the inventory as a fading overlay: it redraws the slider and center text from
 * InventoryManager, scrolls on cycle input, and hides itself after a delay unless opened with
 * keepOpen. isVisibleAndActive, keepOpenOnce and the autoCloseTimer coroutine carry state between
 * OpenInventory, CloseInventory and the timer. Every reload or scroll also pushes the centered
 * item to the ActiveItem icon, which marks that item as selected.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Object = System.Object;

namespace InventorySystem.UI
{
	[RequireComponent(typeof(CanvasGroup))]
	public class InventoryUI : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI itemName;
		[SerializeField] private TextMeshProUGUI itemDescription;

		[Header("Setup")] 
		[SerializeField] float autoCloserDelaySeconds = 3.0f;
		[SerializeField] float fadeInSeconds = 0.2f;
		[SerializeField] float fadeOutSeconds = 1.0f;

		private ItemSliderView sliderView;
		private ActiveItem heldItemIcon;
		private Coroutine autoCloseTimer;

		private CanvasGroup canvasGroup;

		private bool isVisibleAndActive = false;
		private bool keepOpenOnce;

		void Awake()
		{
			this.sliderView = GetComponentInChildren<ItemSliderView>();

			if(!this.itemName || !this.itemDescription)
			{
				throw new System.Exception("SET YOUR VALUES THANKS BYE");
			}

			this.canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0;
		}

		void Start()
		{
			GameEvents.Instance.OnCycleItem += HandleCycleTrigger;
			InventoryManager.Instance.OnInventoryChanged += ForceReloadGui;
			// heldItemIcon must be found before ForceReloadGui runs, because ForceReloadGui calls
			// UpdateActiveItem on it.
			this.heldItemIcon = FindObjectOfType<ActiveItem>();

			ForceReloadGui();
			CloseInventory(true);
		}

		private void OnDestroy()
		{
			GameEvents.Instance.OnCycleItem -= HandleCycleTrigger;
			InventoryManager.Instance.OnInventoryChanged -= ForceReloadGui;
		}

		void HandleCycleTrigger(float input)
		{
			// The first cycle input only opens the panel; only later inputs, made while it is
			// visible, scroll.
			if (!isVisibleAndActive)
			{
				OpenInventory();
				return;
			}
			OpenInventory();

			// An input of exactly 1 scrolls right; any other value scrolls left.
			if (input == 1)
			{
				Scroll(1);
				return;
			}
			Scroll(-1);
		}

		/// <summary>
		/// keepOpen persists until CloseInventory, so a later plain open does not start the
		/// auto-close timer, and a pending one is stopped.
		/// </summary>
		public void OpenInventory(bool instantly = false, bool keepOpen = false)
		{
			ForceReloadGui();
			isVisibleAndActive = true;
			keepOpenOnce |= keepOpen;

			if (!keepOpenOnce)
			{
				StartAutoClose();
			}
			else if (autoCloseTimer != null)
			{
				StopCoroutine(autoCloseTimer);
			}

			// Cancels any running fade so a closing tween cannot keep lowering alpha after this
			// open.
			LeanTween.cancel(gameObject);

			if (instantly)
			{
				canvasGroup.alpha = 1;
			}
			else
			{
				LeanTween.alphaCanvas(canvasGroup, 1, fadeInSeconds);
			}
		}

		public void CloseInventory(bool instantly = false)
		{
			LeanTween.cancel(gameObject);
			isVisibleAndActive = false;
			// Clears keep-open, so the next plain open starts the auto-close timer again.
			keepOpenOnce = false;

			if (instantly)
			{
				canvasGroup.alpha = 0;
			}
			else
			{
				LeanTween.alphaCanvas(canvasGroup, 0, fadeOutSeconds).setEaseInCubic();
			}
		}


		public Item GetActiveItem()
		{
			var index = this.sliderView.CurrentIndex;
			// CurrentIndex is -1 when the inventory is empty, which gives null.
			if (index >= 0)
			{
				return InventoryManager.Instance.Items[index];
			}

			return null;
		}

		void StartAutoClose()
		{
			// Restarting the timer means each open, and each scroll through HandleCycleTrigger,
			// gets the full delay again.
			if (autoCloseTimer != null)
			{
				StopCoroutine(autoCloseTimer);
			}
			autoCloseTimer = StartCoroutine(autoCloser());
		}

		void Scroll(int direction)
		{
			// The fresh list goes to the slider first, so its index is clamped to the current item
			// count before scrolling.
			var items = InventoryManager.Instance.Items.ToList();
			sliderView.SetContent(items);
			sliderView.Scroll(direction);

			var index = this.sliderView.CurrentIndex;
			if (index >= 0)
			{
				var item = items[index];
				SetCenterInfo(item.itemName, item.itemDescription);
				this.heldItemIcon.UpdateActiveItem(item);
			}
			else
			{
				SetCenterInfo("-", "Inventory is empty");
			}
		}

		void SetCenterInfo(string name, string description)
		{
			this.itemName.text = name;
			this.itemDescription.text = description;
		}

		public void ForceReloadGui()
		{
			Debug.Log($"UPDATE INVENTORY {{nItems={InventoryManager.Instance.Items.Count}, index={sliderView.CurrentIndex}}}");

			this.sliderView.SetContent(InventoryManager.Instance.Items.ToList());
			// The layout animates frames to the index that SetContent just clamped.
			sliderView.SetItemFrameLayout();

			Item item = null;
			if (this.sliderView.CurrentIndex >= 0)
			{
				item = InventoryManager.Instance.Items[this.sliderView.CurrentIndex];
			}
			this.SetCenterInfo(item?.itemName ?? "", item?.itemDescription ?? "");
			this.heldItemIcon.UpdateActiveItem(item);
			Debug.Log($"UPDATEEND INVENTORY {{nItems={InventoryManager.Instance.Items.Count}, index={sliderView.CurrentIndex}}}");

		}

		System.Collections.IEnumerator autoCloser()
		{
			// A realtime wait, so the delay still runs when Time.timeScale is zero.
			yield return new WaitForSecondsRealtime(this.autoCloserDelaySeconds);

			this.CloseInventory();
		}

	}
}
