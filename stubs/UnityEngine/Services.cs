// Stand-ins for Unity's engine services, written for this project's callers: Time (advanced by EngineHost),
// Input (axis values that the host sets), Debug (to the console), Application (a persistent data folder the host can
// point elsewhere), Resources (assets under a Resources folder next to the assembly, and objects the host places
// there), JsonUtility (public fields as JSON), Analytics (records the events) and Social (the sign-in and leaderboard
// platform: a recorder that signs in when asked).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        private static double now;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float time { get { return (float)now; } }
        public static float realtimeSinceStartup { get { return (float)now; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float delta)
        {
            deltaTime = delta;
            now += delta;
            frameCount++;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = 0;
            frameCount = 0;
        }
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        /// <summary>Stand-in only: the host sets what the input device reports.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void Reset() { axes.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        /// <summary>A folder next to the assembly unless the host points it elsewhere.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        private static readonly string[] audioExtensions = { ".wav", ".ogg", ".mp3" };

        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>Stand-in only: the host places an object (a prefab of its scene) at a Resources path.</summary>
        public static void Place(string path, Object asset) { assets[path] = asset; }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            Object asset;
            if (!assets.TryGetValue(path, out asset))
            {
                var folder = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
                var file = Directory.Exists(folder)
                    ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                    : null;
                asset = file == null ? null : LoadFile(file, type);
                if (asset == null) return null;
                assets[path] = asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>Every asset of that type in the folder, in name order.</summary>
        public static Object[] LoadAll(string path, Type type)
        {
            var folder = Path.Combine(Root, path);
            var files = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            return files.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), type))
                .Where(a => a != null).OrderBy(a => a.name, StringComparer.Ordinal).ToArray();
        }

        private static Object LoadFile(string file, Type type)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            if (audioExtensions.Contains(Path.GetExtension(file)))
                return type.IsAssignableFrom(typeof(AudioClip)) ? new AudioClip { name = name } : null;
            var text = File.ReadAllText(file);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var asset = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(text, asset);
                asset.name = name;
                return asset;
            }
            return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(text) { name = name } : null;
        }

        internal static void Reset() { assets.Clear(); }
    }

    /// <summary>JSON of public fields, as Unity's JsonUtility writes it (no properties, enums as numbers).</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    info =>
                    {
                        if (info.Kind != JsonTypeInfoKind.Object) return;
                        foreach (var member in info.Properties.Where(p => !(p.AttributeProvider is FieldInfo)).ToArray())
                            info.Properties.Remove(member);
                    }
                }
            }
        };

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            var instance = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, instance);
            return instance;
        }

        /// <summary>Sets each public field that the JSON names, leaving the others as they are.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var document = JsonDocument.Parse(json))
                foreach (var property in document.RootElement.EnumerateObject())
                {
                    var field = objectToOverwrite.GetType().GetField(property.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (field != null) field.SetValue(objectToOverwrite, property.Value.Deserialize(field.FieldType, options));
                }
        }
    }

    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = !declinesSignIn;
                callback?.Invoke(authenticated);
            }
        }

        private static readonly LocalUser user = new LocalUser();

        /// <summary>Stand-in only: set by a test's own call, the player declines the sign-in.</summary>
        public static bool declinesSignIn;

        /// <summary>Stand-in only: the scores reported, per leaderboard id.</summary>
        public static readonly Dictionary<string, long> reportedScores = new Dictionary<string, long>();

        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            reportedScores[board] = score;
            callback?.Invoke(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(true); }

        /// <summary>The platform's screens are not shown outside Unity.</summary>
        public static void ShowLeaderboardUI() { }
        public static void ShowAchievementsUI() { }

        internal static void Reset()
        {
            user.authenticated = false;
            declinesSignIn = false;
            reportedScores.Clear();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>Stand-in only: the custom events sent, in order.</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
        }
    }
}
