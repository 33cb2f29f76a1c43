// Stand-in for the engine's runtime services: time, input, cameras, saved preferences, the log and JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        /// <summary>
        /// Here fixedDeltaTime and unscaledDeltaTime only read back PlayerLoop.Step; Unity lets
        /// fixedDeltaTime be set and measures unscaled time from real frames.
        /// </summary>
        public static float fixedDeltaTime => PlayerLoop.Step;
        public static float unscaledDeltaTime => PlayerLoop.Step;
        public static float timeScale = 1;
        public static float realtimeSinceStartup => (float)PlayerLoop.realTime;
    }

    public static class Input
    {
        static Vector3? pressed;
        internal static bool down;
        public static Vector3 mousePosition;

        /// <summary>The host presses at a screen point; the next frame sees the button go down there.</summary>
        public static void Press(Vector3 _screen) => pressed = _screen;

        internal static void NextFrame()
        {
            if (pressed == null) return;
            mousePosition = pressed.Value;
            down = true;
            pressed = null;
        }

        /// <summary>
        /// Only button 0 can report a press here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int _button) => _button == 0 && down;
    }

    /// <summary>An orthographic camera on a portrait screen of pixelWidth by pixelHeight.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1080, pixelHeight = 1920;

        public static Camera main => PlayerLoop.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

        float Unit => 2 * orthographicSize / pixelHeight;

        /// <summary>
        /// The screen point's z and the camera's rotation are ignored; Unity takes z as the
        /// distance from the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 _screen) =>
            transform.position + new Vector3((_screen.x - pixelWidth / 2f) * Unit, (_screen.y - pixelHeight / 2f) * Unit);

        public Vector3 WorldToScreenPoint(Vector3 _world)
        {
            Vector3 offset = _world - transform.position;
            return new Vector3(offset.x / Unit + pixelWidth / 2f, offset.y / Unit + pixelHeight / 2f);
        }

        public Vector3 ViewportToWorldPoint(Vector3 _viewport) =>
            ScreenToWorldPoint(new Vector3(_viewport.x * pixelWidth, _viewport.y * pixelHeight));
    }

    /// <summary>Kept in memory and, once the host names a file, written there on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        /// <summary>Loads the file's values (a missing file is empty); null keeps them in memory only.</summary>
        public static void Open(string _file)
        {
            file = _file;
            values = _file != null && File.Exists(_file)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_file))
                : new Dictionary<string, string>();
        }

        static void Set(string _key, string _value)
        {
            values[_key] = _value;
            // Every set rewrites the whole file at once, while Unity holds changes until Save or
            // quitting.
            if (file != null) File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        public static int GetInt(string _key, int _default = 0) => values.TryGetValue(_key, out string v) ? int.Parse(v) : _default;
        public static float GetFloat(string _key, float _default = 0) => values.TryGetValue(_key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : _default;
        public static string GetString(string _key, string _default = "") => values.TryGetValue(_key, out string v) ? v : _default;
        public static void SetInt(string _key, int _value) => Set(_key, _value.ToString());
        public static void SetString(string _key, string _value) => Set(_key, _value);
    }

    public static class Debug
    {
        public static void Log(object _message) => Console.WriteLine(_message);
    }

    public static class Application
    {
        public static bool isPlaying;
        /// <summary>
        /// Always false here, unlike a run inside the Unity editor.
        /// </summary>
        public static bool isEditor => false;
        public static string dataPath = Path.GetFullPath("Assets");
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier = Environment.MachineName;
    }

    /// <summary>The engine's JSON: public fields (and an object's name) only, handed on to Newtonsoft.Json.</summary>
    public static class JsonUtility
    {
        class Fields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type _type) =>
                base.GetSerializableMembers(_type).Where(m => m is FieldInfo || m.DeclaringType == typeof(Object)).ToList();
        }

        static JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Fields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object _value) => JsonConvert.SerializeObject(_value, settings);
        public static void FromJsonOverwrite(string _json, object _target) => JsonConvert.PopulateObject(_json, _target, settings);
    }
}
