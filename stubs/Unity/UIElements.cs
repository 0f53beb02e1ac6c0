// Stand-in for UI Toolkit (UnityEngine.UIElements): a UIDocument shows a .uxml view; elements take
// focus, raise their events and hold their style. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine.UIElements
{
    public enum TrickleDown { NoTrickleDown, TrickleDown }
    public enum DisplayStyle { Flex, None }
    public delegate void EventCallback<in TEventType>(TEventType evt);

    public abstract class EventBase
    {
        public VisualElement target { get; internal set; }
        internal bool defaultPrevented;
        public void PreventDefault() => defaultPrevented = true;
    }

    public abstract class EventBase<T> : EventBase where T : EventBase<T>, new() { }
    public class FocusEvent : EventBase<FocusEvent> { }
    public class TransitionEndEvent : EventBase<TransitionEndEvent> { }

    public class NavigationMoveEvent : EventBase<NavigationMoveEvent>
    {
        public enum Direction { None, Left, Up, Right, Down, Next, Previous }
        public Direction direction { get; internal set; }
    }

    public class ChangeEvent<T> : EventBase<ChangeEvent<T>>
    {
        public T previousValue { get; internal set; }
        public T newValue { get; internal set; }
    }

    public struct StyleFloat
    {
        public StyleFloat(float v) { value = v; }
        public float value { get; }
        public static implicit operator StyleFloat(float v) => new StyleFloat(v);
        public static bool operator ==(StyleFloat a, StyleFloat b) => a.value == b.value;
        public static bool operator !=(StyleFloat a, StyleFloat b) => a.value != b.value;
        public override bool Equals(object o) => o is StyleFloat s && s == this;
        public override int GetHashCode() => value.GetHashCode();
    }

    public struct StyleEnum<T> where T : struct
    {
        public StyleEnum(T v) { value = v; }
        public T value { get; }
        public static implicit operator StyleEnum<T>(T v) => new StyleEnum<T>(v);
    }

    public class IStyle
    {
        readonly VisualElement owner;
        StyleFloat opacityValue = 1;
        internal IStyle(VisualElement owner) { this.owner = owner; }

        public StyleEnum<DisplayStyle> display { get; set; } = DisplayStyle.Flex;

        /// <summary>A change starts a transition whose end is raised as a TransitionEndEvent.</summary>
        public StyleFloat opacity
        {
            get => opacityValue;
            set
            {
                if (value == opacityValue) return;
                opacityValue = value;
                Transitions.Start(owner);
            }
        }
    }

    static class Transitions
    {
        /// <summary>
        /// Every opacity change starts a 0.5 second transition here, whereas UI Toolkit only
        /// transitions when the element's style defines one.
        /// </summary>
        public const float Seconds = 0.5f;
        static readonly Dictionary<VisualElement, double> running = new Dictionary<VisualElement, double>();

        static Transitions()
        {
            Host.Ticked += _ =>
            {
                foreach (var pair in running.Where(p => Time.realtimeAsDouble >= p.Value - 1e-6).ToList())
                {
                    running.Remove(pair.Key);
                    pair.Key.Dispatch(new TransitionEndEvent());
                }
            };
            Host.Resetting += running.Clear;
        }

        public static void Start(VisualElement element) => running[element] = Time.realtimeAsDouble + Seconds;
    }

    public interface INotifyValueChanged<T>
    {
        T value { get; set; }
    }

    public static class INotifyValueChangedExtensions
    {
        public static bool RegisterValueChangedCallback<T>(this INotifyValueChanged<T> control, EventCallback<ChangeEvent<T>> callback)
        {
            ((VisualElement)control).RegisterCallback(callback);
            return true;
        }
    }

    public class VisualElement
    {
        readonly List<VisualElement> children = new List<VisualElement>();
        readonly List<(Type type, Delegate callback)> callbacks = new List<(Type, Delegate)>();
        internal UIDocument document;
        internal static int frontCounter;
        internal int frontOrder;

        public VisualElement() { style = new IStyle(this); }

        public string name { get; set; }
        public VisualElement parent { get; private set; }
        public IStyle style { get; }
        public bool focusable { get; set; }
        public bool enabledSelf { get; private set; } = true;
        public bool enabledInHierarchy => enabledSelf && (parent == null || parent.enabledInHierarchy);
        public bool displayed => style.display.value == DisplayStyle.Flex && (parent == null || parent.displayed);
        public IEnumerable<VisualElement> Children() => children;

        public void Add(VisualElement child)
        {
            // Does not detach the child from a previous parent, which UI Toolkit does, so
            // re-adding an element here leaves it listed under both parents.
            child.parent = this;
            children.Add(child);
        }

        internal IEnumerable<VisualElement> Descendants()
        {
            yield return this;
            foreach (var c in children)
                foreach (var d in c.Descendants()) yield return d;
        }

        UIDocument Document => document ?? parent?.Document;

        public T Q<T>(string name = null) where T : VisualElement =>
            Descendants().OfType<T>().FirstOrDefault(e => name == null || e.name == name);

        public void SetEnabled(bool value) => enabledSelf = value;
        public void BringToFront() => frontOrder = ++frontCounter;

        public void Focus()
        {
            var doc = Document;
            // Only the newly focused element receives a FocusEvent; UI Toolkit also sends blur and
            // focus-out events to the element losing focus.
            if (!focusable || !enabledInHierarchy || !displayed || doc == null || doc.focused == this) return;
            doc.focused = this;
            Dispatch(new FocusEvent());
        }

        /// <summary>
        /// useTrickleDown is ignored.
        /// </summary>
        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback, TrickleDown useTrickleDown = TrickleDown.NoTrickleDown)
            where TEventType : EventBase<TEventType>, new() => callbacks.Add((typeof(TEventType), callback));

        /// <summary>
        /// Only the target's own callbacks run, with no trickle-down or bubble-up through parents
        /// as in UI Toolkit, so a callback registered on a container never sees its children's
        /// events.
        /// </summary>
        internal void Dispatch(EventBase e)
        {
            e.target = this;
            foreach (var (type, callback) in callbacks.ToList())
                if (type == e.GetType()) callback.DynamicInvoke(e);
        }
    }

    public class TextElement : VisualElement
    {
        public string text { get; set; } = "";
    }

    public class Button : TextElement
    {
        public Button() { focusable = true; }
        public event Action clicked;
        internal void Click() => clicked?.Invoke();
    }

    public class BaseField<T> : VisualElement, INotifyValueChanged<T>
    {
        T current;
        public BaseField() { focusable = true; }

        public virtual T value
        {
            get => current;
            set
            {
                if (EqualityComparer<T>.Default.Equals(current, value)) return;
                var previous = current;
                current = value;
                Dispatch(new ChangeEvent<T> { previousValue = previous, newValue = value });
            }
        }
    }

    public class Slider : BaseField<float>
    {
        public float lowValue { get; set; }
        public float highValue { get; set; } = 10;
        public override float value { get => base.value; set => base.value = Mathf.Clamp(value, lowValue, highValue); }
    }

    public class Toggle : BaseField<bool> { }

    public class DropdownField : BaseField<string>
    {
        public List<string> choices { get; set; } = new List<string>();
    }

    public class VisualTreeAsset : Object
    {
        readonly XElement root;
        internal VisualTreeAsset(string uxml) { root = XElement.Parse(uxml); }

        public VisualElement CloneTree()
        {
            var container = new VisualElement { name = root.Attribute("name")?.Value };
            foreach (var e in root.Elements()) container.Add(Build(e));
            return container;
        }

        static VisualElement Build(XElement x)
        {
            string A(string n) => x.Attribute(n)?.Value;
            VisualElement e;
            switch (x.Name.LocalName)
            {
                case "Button": e = new Button { text = A("text") ?? "" }; break;
                case "Slider":
                    var s = new Slider { lowValue = float.Parse(A("low-value") ?? "0"), highValue = float.Parse(A("high-value") ?? "10") };
                    s.value = float.Parse(A("value") ?? "0");
                    e = s;
                    break;
                case "Toggle": e = new Toggle { value = A("value") == "true" }; break;
                case "DropdownField":
                    var d = new DropdownField { choices = (A("choices") ?? "").Split(',').Select(c => c.Trim()).ToList() };
                    d.value = d.choices[int.Parse(A("index") ?? "0")];
                    e = d;
                    break;
                // Any other tag becomes a plain VisualElement here, keeping only its name, whereas
                // UI Toolkit builds the matching control.
                default: e = new VisualElement(); break;
            }
            e.name = A("name");
            foreach (var child in x.Elements()) e.Add(Build(child));
            return e;
        }
    }

    public class UIDocument : MonoBehaviour
    {
        public VisualTreeAsset visualTreeAsset;
        VisualElement root;
        internal VisualElement focused;

        public VisualElement rootVisualElement
        {
            get
            {
                if (root == null && visualTreeAsset != null)
                {
                    root = visualTreeAsset.CloneTree();
                    root.document = this;
                }
                return root;
            }
        }

        internal bool Shown
        {
            get
            {
                if (!isActiveAndEnabled || rootVisualElement == null || !rootVisualElement.enabledSelf) return false;
                return (rootVisualElement.Children().FirstOrDefault() ?? rootVisualElement).style.opacity.value > 0;
            }
        }
    }
}

namespace UnityEngine
{
    using UIElements;

    public static partial class Host
    {
        /// <summary>The menu screen in front: shown, enabled, and last brought to front.</summary>
        public static UIDocument ShownScreen() =>
            Object.FindObjectsOfType<UIDocument>().Where(d => d.Shown).OrderByDescending(d => d.rootVisualElement.frontOrder).FirstOrDefault();

        public static VisualElement FocusedElement(UIDocument document) => document.focused;

        /// <summary>Clicks a button or a toggle of the shown screen, or picks a dropdown's choice; says why not where it can't.</summary>
        public static string Click(string name, string choice = null)
        {
            var element = ShownScreen()?.rootVisualElement.Q<VisualElement>(name);
            if (!(element is UIElements.Button || element is Toggle || element is DropdownField)) return $"no button, toggle or dropdown {name} on the shown screen";
            if (!element.displayed) return $"{name} is hidden";
            if (!element.enabledInHierarchy) return $"{name} is disabled";
            if (element is DropdownField dropdown)
            {
                if (!dropdown.choices.Contains(choice)) return $"{name} has no choice {choice}; it has {string.Join(", ", dropdown.choices)}";
                dropdown.value = choice;
            }
            else if (element is Toggle toggle) toggle.value = !toggle.value;
            else ((UIElements.Button)element).Click();
            return null;
        }

        /// <summary>Sends a NavigationMoveEvent to the focused element; up and down move the focus unless prevented.</summary>
        public static void MenuNavigate(NavigationMoveEvent.Direction direction)
        {
            var doc = ShownScreen();
            if (doc == null) return;
            var focusables = doc.rootVisualElement.Descendants().Where(e => e.focusable && e.displayed && e.enabledInHierarchy).ToList();
            var target = doc.focused;
            var e = new NavigationMoveEvent { direction = direction };
            target?.Dispatch(e);
            if (e.defaultPrevented || (direction != NavigationMoveEvent.Direction.Up && direction != NavigationMoveEvent.Direction.Down)) return;
            var index = target == null ? -1 : focusables.IndexOf(target);
            var next = target == null ? 0 : index + (direction == NavigationMoveEvent.Direction.Down ? 1 : -1);
            if (next >= 0 && next < focusables.Count) focusables[next].Focus();
        }

        /// <summary>Presses the focused button of the shown screen.</summary>
        public static void MenuSubmit()
        {
            if (ShownScreen()?.focused is UIElements.Button b && b.enabledInHierarchy) b.Click();
        }
    }
}
