// Stand-in for the Input System package (UnityEngine.InputSystem): action maps read from a
// .inputactions file; the host's commands are the device that presses and releases actions.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    public class InputAction
    {
        public InputAction(string name = null, InputActionType type = InputActionType.Value, string expectedControlType = null)
        {
            this.name = name;
            this.type = type;
            this.expectedControlType = expectedControlType;
        }

        public string name { get; }
        public InputActionType type { get; }
        public string expectedControlType { get; }
        public bool enabled { get; private set; }
        internal bool inProgress;

        public event Action<CallbackContext> started, performed, canceled;

        public void Enable() => enabled = true;

        /// <summary>
        /// Clears the in-progress flag without raising canceled; Unity cancels an action that is in
        /// progress when it is disabled.
        /// </summary>
        public void Disable()
        {
            enabled = false;
            inProgress = false;
        }

        internal void Press(object value, Action<CallbackContext> player)
        {
            if (type != InputActionType.PassThrough && !inProgress)
            {
                inProgress = true;
                Raise(started, new CallbackContext(this, InputActionPhase.Started, value), player);
            }
            Raise(performed, new CallbackContext(this, InputActionPhase.Performed, value), player);
        }

        internal void Release(Action<CallbackContext> player)
        {
            inProgress = false;
            Raise(canceled, new CallbackContext(this, InputActionPhase.Canceled, null), player);
        }

        static void Raise(Action<CallbackContext> handlers, CallbackContext context, Action<CallbackContext> player)
        {
            handlers?.Invoke(context);
            player?.Invoke(context);
        }

        public struct CallbackContext
        {
            readonly object value;

            internal CallbackContext(InputAction action, InputActionPhase phase, object value)
            {
                this.action = action;
                this.phase = phase;
                this.value = value;
            }

            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            /// <summary>
            /// A value of another type gives default here; Unity throws when the requested type
            /// does not match the control's value.
            /// </summary>
            public T ReadValue<T>() where T : struct => value is T v ? v : default;
        }
    }

    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputActionMap
    {
        public InputActionMap(string name) { this.name = name; }
        public string name { get; }
        public List<InputAction> actions { get; } = new List<InputAction>();
        /// <summary>
        /// Matches the exact name only; Unity's FindAction also ignores case and accepts an ID or a
        /// "map/action" path, and FindActionMap ignores case too.
        /// </summary>
        public InputAction FindAction(string actionName) => actions.FirstOrDefault(a => a.name == actionName);
        public void Enable() => actions.ForEach(a => a.Enable());
        public void Disable() => actions.ForEach(a => a.Disable());
        public override string ToString() => name;
    }

    public class InputActionAsset : ScriptableObject
    {
        public List<InputActionMap> actionMaps { get; } = new List<InputActionMap>();
        public InputActionMap FindActionMap(string mapName) => actionMaps.FirstOrDefault(m => m.name == mapName);

        /// <summary>Reads Unity's .inputactions JSON: maps and their actions.</summary>
        public static InputActionAsset FromJson(string json)
        {
            // Only map names and each action's name, type and expectedControlType are read;
            // bindings and control schemes, which Unity also loads, are skipped, and an unknown
            // type becomes Value.
            var asset = CreateInstance<InputActionAsset>();
            foreach (var map in JObject.Parse(json)["maps"])
            {
                var m = new InputActionMap((string)map["name"]);
                foreach (var a in map["actions"])
                    m.actions.Add(new InputAction((string)a["name"],
                        Enum.TryParse<InputActionType>((string)a["type"], out var t) ? t : InputActionType.Value,
                        (string)a["expectedControlType"]));
                asset.actionMaps.Add(m);
            }
            return asset;
        }
    }

    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
        public string defaultActionMap;
        public InputActionMap currentActionMap { get; private set; }
        /// <summary>Every phase of every action of this player, as its Unity events would receive them.</summary>
        public event Action<InputAction.CallbackContext> onActionTriggered;
        internal void Trigger(InputAction.CallbackContext context) => onActionTriggered?.Invoke(context);

        /// <summary>
        /// There is no matching OnDisable, so the current map stays enabled when this component or
        /// its object is disabled; Unity's PlayerInput disables its actions then.
        /// </summary>
        private void OnEnable()
        {
            if (currentActionMap == null) SwitchCurrentActionMap(defaultActionMap);
        }

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            var map = actions.FindActionMap(mapNameOrId);
            if (map == null)
            {
                Debug.LogError($"Cannot find action map '{mapNameOrId}' in actions '{actions.name}'");
                return;
            }
            currentActionMap?.Disable();
            currentActionMap = map;
            map.Enable();
        }
    }
}

// The files import these namespaces and use nothing from them.
namespace UnityEngine.InputSystem.Users { class Namespace { } }
namespace UnityEngine.InputSystem.UI { class Namespace { } }
namespace UnityEngine.InputSystem.XR { class Namespace { } }

namespace UnityEngine
{
    using InputSystem;

    public static partial class Host
    {
        static (PlayerInput player, InputAction action) FindAction(string actionName) =>
            Object.FindObjectsOfType<PlayerInput>().Select(p => (p, p.currentActionMap?.FindAction(actionName))).FirstOrDefault(a => a.Item2 != null && a.Item2.enabled);

        /// <summary>Presses an action of the current map with its value (Vector2, axis or button); says why not where it can't.</summary>
        public static string PressAction(string actionName, params float[] values)
        {
            var (player, action) = FindAction(actionName);
            if (action == null) return $"{actionName} is not an action of the current map";
            object value = action.expectedControlType == "Vector2"
                ? new Vector2(values.ElementAtOrDefault(0), values.ElementAtOrDefault(1))
                : values.Length > 0 ? values[0] : 1f;
            action.Press(value, player.Trigger);
            return null;
        }

        public static string ReleaseAction(string actionName)
        {
            var (player, action) = FindAction(actionName);
            if (action == null) return $"{actionName} is not an action of the current map";
            action.Release(player.Trigger);
            return null;
        }
    }
}
