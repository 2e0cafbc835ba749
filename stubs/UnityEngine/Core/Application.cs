// Stand-in for Unity: Application, PlayerPrefs, Resources and TextAsset (settings from environment variables).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        /// <summary>
        /// Unity also has ReachableViaCarrierDataNetwork; this stub has no member for it, so a
        /// mobile-data connection can never be reported.
        /// </summary>
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static event LogCallback logMessageReceived;

        private static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        // DRALERIO_PERSISTENT_PATH, else a folder "persistent" under the current directory.
        public static string persistentDataPath
        {
            get
            {
                string path = Path.GetFullPath(Setting("DRALERIO_PERSISTENT_PATH", Path.Combine(Directory.GetCurrentDirectory(), "persistent")));
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Unity reads these from the built player's settings; here they come from environment
        /// variables, or the fixed "1.0" and "local.dralerio".
        /// </summary>
        public static string version { get { return Setting("DRALERIO_APP_VERSION", "1.0"); } }
        public static string identifier { get { return Setting("DRALERIO_APP_IDENTIFIER", "local.dralerio"); } }
        /// <summary>
        /// Always false, so code that branches for the Unity editor always takes the player path.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static NetworkReachability internetReachability { get { return HostLoop.Reachability; } }

        // Ends the host's loop (OnApplicationQuit is sent, PlayerPrefs are saved).
        public static void Quit()
        {
            HostLoop.Quit();
        }

        public static void OpenURL(string url)
        {
            // Unlike Unity, which hands the URL to the system, nothing is opened here; the URL is
            // only printed and added to HostLoop.OpenedUrls.
            Console.WriteLine("OpenURL: " + url);
            HostLoop.OpenedUrls.Add(url);
        }

        // Answers on the next frame with HostLoop.AdvertisingId, or DRALERIO_ADVERTISING_ID, or a plain default.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            string id = HostLoop.AdvertisingId ?? Setting("DRALERIO_ADVERTISING_ID", "local-advertising-id");
            HostLoop.Post(() => delegateMethod(id, true, ""));
            return true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handlers = logMessageReceived;
            if (handlers == null)
            {
                return;
            }
            try
            {
                handlers(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception in a log handler: " + e);
            }
        }

        internal static void Clear()
        {
            logMessageReceived = null;
        }
    }

    // Kept in memory and written by Save (and on quit) to playerprefs.json in the persistent path.
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath, Encoding.UTF8))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value ?? "");
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void Save()
        {
            if (values != null)
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values), Encoding.UTF8);
            }
        }

        // Unsaved values are lost, as when the process ends.
        internal static void Clear()
        {
            values = null;
        }
    }

    // Reads <resources folder>/<path>.* ; the folder is DRALERIO_RESOURCES, else Data/Resources under the current directory.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string root = Environment.GetEnvironmentVariable("DRALERIO_RESOURCES");
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(Directory.GetCurrentDirectory(), "Data", "Resources");
            }
            string dir = Path.GetDirectoryName(Path.Combine(root, path));
            string file = null;
            if (Directory.Exists(dir))
            {
                foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                {
                    if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                    {
                        file = f;
                        break;
                    }
                }
            }
            if (file == null)
            {
                return null;
            }
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                return (T)(Object)new TextAsset(File.ReadAllBytes(file), Path.GetFileName(path));
            }
            // Any asset type other than TextAsset comes back as a blank instance named after the
            // file, with none of the file's content. Unity would load the asset's data.
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileName(path);
            return asset;
        }

        /// <summary>
        /// The body is empty. Unity frees the asset's loaded data; this stub keeps nothing to free
        /// and does nothing.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] data, string name)
        {
            _bytes = data;
            this.name = name;
        }

        public string text { get { return Encoding.UTF8.GetString(_bytes); } }

        public override string ToString()
        {
            return text;
        }
    }
}
