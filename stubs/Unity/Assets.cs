// Stand-in for Unity's assets, serialization, attributes, camera, canvas and the old Input class
// (UnityEngine). Resources reads Resources/<path> beside the program; no art ships, so sprites are null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeReference : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class SpaceAttribute : Attribute { }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class TextAreaAttribute : Attribute { }
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Sprite : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        static readonly string[] textExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml" };

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            return Files(folder).Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .Select(LoadFile<T>).FirstOrDefault(a => a != null);
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            Files(Path.Combine(Root, path.TrimEnd('/'))).Select(LoadFile<T>).Where(a => a != null).ToArray();

        static IEnumerable<string> Files(string folder) =>
            Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal) : Enumerable.Empty<string>();

        static T LoadFile<T>(string file) where T : Object
        {
            if (loaded.TryGetValue((file, typeof(T)), out var asset)) return (T)asset;
            var extension = Path.GetExtension(file);
            if (extension == ".uxml") asset = new UIElements.VisualTreeAsset(File.ReadAllText(file));
            else if (extension == ".inputactions") asset = InputSystem.InputActionAsset.FromJson(File.ReadAllText(file));
            else if (!textExtensions.Contains(extension)) return null;
            else if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
            {
                // A .json or other text file is parsed into a ScriptableObject here; in Unity such
                // a file imports as a TextAsset, so Load for a ScriptableObject type would not
                // find it.
                asset = ScriptableObject.CreateInstance(typeof(T));
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            }
            else asset = new TextAsset(File.ReadAllText(file));
            if (!(asset is T)) return null;
            asset.name = Path.GetFileNameWithoutExtension(file);
            loaded[(file, typeof(T))] = asset;
            return (T)asset;
        }
    }

    /// <summary>Unity's rules (public and [SerializeField] fields, the callbacks), worked by Newtonsoft.Json.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFieldResolver() };

        public static string ToJson(object obj, bool prettyPrint = false) =>
            JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);

        class UnityFieldResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type type)
            {
                // These keep Newtonsoft's own handling, so a top-level array or list parses here,
                // while Unity's JsonUtility throws unless the JSON is an object.
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsArray ||
                    type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    return base.CreateContract(type);
                var contract = CreateObjectContract(type);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(type))
                {
                    contract.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                if (!type.IsValueType && type.GetConstructor(Type.EmptyTypes) == null)
                {
                    contract.CreatorParameters.Clear();
                    contract.OverrideCreator = _ => RuntimeHelpers.GetUninitializedObject(type);
                }
                return contract;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization) =>
                Cloner.SerializedFields(type).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType))
                    .Select(f =>
                    {
                        var p = CreateProperty(f, memberSerialization);
                        p.Readable = p.Writable = true;
                        p.Ignored = false;
                        return p;
                    }).ToList();
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            // Always an orthographic mapping from orthographicSize, whatever the camera; Unity
            // uses the camera's actual projection, so perspective cameras map differently there.
            var pixelsPerUnit = Screen.height / (2 * orthographicSize);
            return new Vector3(Screen.width / 2f + local.x * pixelsPerUnit, Screen.height / 2f + local.y * pixelsPerUnit, local.z);
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public enum KeyCode { None, Space, E }

    /// <summary>The old input class, fed by the host's key and axis commands.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> pending = new HashSet<string>(), down = new HashSet<string>();

        /// <summary>
        /// Gives the last value set at once, and 0 for an unknown name, where Unity smooths
        /// keyboard axes over time and throws an ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);

        internal static void BeginFrame()
        {
            down = pending;
            pending = new HashSet<string>();
        }

        internal static void Press(string keyOrButton) => pending.Add(keyOrButton);
        internal static void SetAxis(string name, float value) => axes[name] = value;
        internal static void Reset() { axes.Clear(); pending.Clear(); down.Clear(); }
    }

    public static partial class Host
    {
        /// <summary>A key (a KeyCode name) or a button name: down for the next frame.</summary>
        public static void PressKey(string keyOrButton) => Input.Press(keyOrButton);
        public static void SetAxis(string name, float value) => Input.SetAxis(name, value);
    }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
