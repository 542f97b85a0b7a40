// Part of the plain stand-in for the Unity engine (see README): time, input, resources, preferences,
// application, scene loading, sound state (no sound device) and the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static int frameCount;

        /// <summary>
        /// Equals Time.time in this stub, unlike Unity, where it is real elapsed time that keeps
        /// running while the game time is paused or scaled.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return time; }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    public sealed class Gyroscope
    {
        public bool enabled;
        public Quaternion attitude = Quaternion.identity;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static readonly Gyroscope gyro = new Gyroscope();

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }
    }

    public static class Resources
    {
        /// <summary>Where the files under src/Resources/ are copied beside the program.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            Object asset = Engine.LoadPrefab(path);
            if (asset != null) return asset;
            if (Engine.assets.TryGetValue(path, out asset) && asset != null) return asset;
            string dir = Path.GetDirectoryName(Path.Combine(root, path));
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                byte[] data = File.ReadAllBytes(file);
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (ext == ".png" || ext == ".jpg")
                {
                    Texture2D t = new Texture2D(2, 2);
                    t.LoadImage(data);
                    asset = t;
                }
                else
                {
                    asset = new TextAsset(data);
                }
                asset.name = Path.GetFileName(path);
                Engine.assets[path] = asset;
                return asset;
            }
            return null;
        }

        /// <summary>
        /// Unloads nothing and gives back an operation that is already done, unlike Unity, which
        /// frees unreferenced assets over the following frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.progress = 1;
            op.isDone = true;
            return op;
        }
    }

    /// <summary>Preferences kept in a text file, one "key, type, value" line each, so they survive a restart.</summary>
    public static class PlayerPrefs
    {
        /// <summary>The file; PLAYERPREFS_PATH points it elsewhere.</summary>
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "jigsaw-puzzle", "playerprefs.txt");
        static Dictionary<string, object> values;

        static Dictionary<string, object> all
        {
            get
            {
                if (values == null) Reload();
                return values;
            }
        }

        internal static void Reload()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string v = Uri.UnescapeDataString(p[2]);
                if (p[1] == "int") values[Uri.UnescapeDataString(p[0])] = int.Parse(v, CultureInfo.InvariantCulture);
                else if (p[1] == "float") values[Uri.UnescapeDataString(p[0])] = float.Parse(v, CultureInfo.InvariantCulture);
                else values[Uri.UnescapeDataString(p[0])] = v;
            }
        }

        /// <summary>
        /// Every setter writes the whole file at once here, unlike Unity, which keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            all[key] = value;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in all)
            {
                string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
                lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + type + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            }
            File.WriteAllLines(path, lines);
        }

        public static bool HasKey(string key)
        {
            return all.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (all.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            all.Clear();
            Save();
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return all.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return all.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return all.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }
    }

    public enum SystemLanguage
    {
        Chinese,
        Czech,
        Dutch,
        English,
        French,
        German,
        Italian,
        Japanese,
        Korean,
        Polish,
        Portuguese,
        Russian,
        Spanish,
        Unknown
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress;
        public bool isDone;
        internal string sceneName;

        // A scene load takes a few frames, then the scene is built and wakes.
        internal void Step()
        {
            if (progress < 0.9f)
            {
                progress = Mathf.Min(0.9f, progress + 0.1f);
                return;
            }
            Engine.LoadScene(sceneName);
            progress = 1;
            isDone = true;
        }
    }

    public static class Application
    {
        public static bool isPlaying = true;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;

        public static SystemLanguage systemLanguage
        {
            get
            {
                string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                string[] codes = { "zh", "cs", "nl", "en", "fr", "de", "it", "ja", "ko", "pl", "pt", "ru", "es" };
                int i = Array.IndexOf(codes, code);
                return i < 0 ? SystemLanguage.Unknown : (SystemLanguage)i;
            }
        }

        public static void Quit()
        {
            Engine.quit = true;
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation();
            if (Engine.HasScene(levelName)) Engine.LoadAdditive(op, levelName);
            else Debug.LogError("Level '" + levelName + "' couldn't be loaded");
            return op;
        }
    }

    public sealed class AudioClip : Object
    {
        public float length;

        /// <summary>
        /// Only the name and length are kept; channels and stream are ignored and no sample data
        /// exists, unlike Unity's clip, which holds samples.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = lengthSamples / (float)frequency;
            return clip;
        }
    }

    /// <summary>Play state and volume only: there is no sound device.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        bool playing;
        float startTime;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }

        internal static void Tick()
        {
            foreach (Component c in Engine.components)
            {
                AudioSource s = c as AudioSource;
                if (s != null && s.playing && !s.loop && Time.time - s.startTime >= s.clip.length) s.playing = false;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        /// <summary>
        /// Besides writing to standard error, the message is added to Engine.errors, which Unity's
        /// Debug.LogError does not do.
        /// </summary>
        public static void LogError(object message)
        {
            Engine.errors.Add(Convert.ToString(message));
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.errors.Add(exception.ToString());
            Console.Error.WriteLine(exception);
        }

        /// <summary>
        /// Draws nothing here, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }
}
