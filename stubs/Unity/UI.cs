// Stand-in for uGUI, the event system, TextMeshPro and UnityEvent (UnityEngine.UI, UnityEngine.EventSystems,
// TMPro, UnityEngine.Events). Nothing is drawn: what would be drawn is only held.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] private List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() { foreach (var call in calls.ToList()) call(); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
        public EventSystem currentInputModule { get; }
    }

    public class EventSystem : Behaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current => systems.FirstOrDefault(s => s);
        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable() => systems.Add(this);
        private void OnDisable() => systems.Remove(this);

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            var data = new BaseEventData(this);
            var previous = currentSelectedGameObject;
            // Unlike Unity, which sends OnDeselect before the selection changes, here
            // currentSelectedGameObject already holds the new object when deselect handlers run.
            currentSelectedGameObject = selected;
            if (previous) Execute<IDeselectHandler>(previous, h => h.OnDeselect(data));
            if (selected) Execute<ISelectHandler>(selected, h => h.OnSelect(data));
        }

        /// <summary>As ExecuteEvents: only to active and enabled handlers, each one's exception logged.</summary>
        static void Execute<T>(GameObject target, Action<T> call)
        {
            foreach (var h in target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled))
            {
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>Navigation in hierarchy order, as a layout group lays them out: down and right go to
        /// the next interactable selectable, up and left to the one before.</summary>
        internal void Move(int step)
        {
            var all = Object.FindObjectsOfType<UI.Selectable>().Where(s => s.interactable && s.enabled).ToList();
            var from = currentSelectedGameObject ? all.FindIndex(s => s.gameObject == currentSelectedGameObject) : -1;
            var next = from < 0 ? 0 : from + step;
            if (next >= 0 && next < all.Count) SetSelectedGameObject(all[next].gameObject);
        }

        internal void Submit()
        {
            if (!currentSelectedGameObject) return;
            Execute<ISubmitHandler>(currentSelectedGameObject, h => h.OnSubmit(new BaseEventData(this)));
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public bool interactable { get; set; } = true;
        /// <summary>
        /// Throws when no EventSystem is enabled; Unity's Selectable.Select returns quietly in that
        /// case.
        /// </summary>
        public void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, ISubmitHandler
    {
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
        /// <summary>
        /// Invokes onClick even when the button is not interactable; Unity's Button checks that it
        /// is active and interactable first.
        /// </summary>
        public void OnSubmit(BaseEventData eventData) => onClick.Invoke();
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing here; in Unity it recalculates the layout at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
        public int maxVisibleCharacters { get; set; } = 99999;
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Moves the uGUI selection: 1 for down or right, -1 for up or left.</summary>
        public static void Navigate(int step) => EventSystems.EventSystem.current?.Move(step);
        public static void Submit() => EventSystems.EventSystem.current?.Submit();
    }
}
