// Stand-in for the Unity engine (not the real engine): time, log, application, settings,
// PlayerPrefs, JSON and the web requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public const float frameLength = 1f / 60f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        /// <summary>
        /// Each call is one simulated frame of exactly 1/60 s. So realtimeSinceStartup counts
        /// frames, not wall-clock time as in Unity, and WaitForSecondsRealtime waits a number of
        /// frames. At timeScale 0.5, deltaTime is 1/120 s.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            deltaTime = frameLength * timeScale;
            time += deltaTime;
            realtimeSinceStartup += frameLength;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e)
        {
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " " + where);
        }
    }

    public static class Application
    {
        public static string absoluteURL { get { return ""; } }
        public static string loadedLevelName { get { return Engine.activeScene; } }
        public static string persistentDataPath { get { return PlayerPrefs.Folder; } }
        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        public static void OpenURL(string url) { Console.WriteLine("Browser opens: " + url); }
        public static void ExternalEval(string script) { Console.WriteLine("Browser runs: " + script); }
        public static void Quit() { EngineHost.quitRequested = true; }
    }



    public class AsyncOperation : YieldInstruction { }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, unlike Unity, which reports the real window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public class QualitySettings : Object
    {
        static int level = 3;

        public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
        public static void IncreaseLevel() { SetQualityLevel(level + 1); }
        public static void DecreaseLevel() { SetQualityLevel(level - 1); }
    }

    /// <summary>Keeps its keys in a JSON file in the data folder (the setting PLAYER_DATA_DIR).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        public static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAYER_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = ".player-data";
                Directory.CreateDirectory(dir);
                return Path.GetFullPath(dir);
            }
        }

        static string FilePath { get { return Path.Combine(Folder, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        var raw = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath));
                        foreach (var pair in raw)
                        {
                            values[pair.Key] = pair.Value is long l ? (int)l : pair.Value is double d ? (float)d : pair.Value;
                        }
                    }
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        /// <summary>
        /// The file is written only here. Unity also writes preferences on quit without a call to
        /// Save.
        /// </summary>
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented)); }
    }

    /// <summary>Hands on to Newtonsoft.Json: public fields of serialisable classes.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft.Json also reads and writes public properties and needs no Serializable
        /// attribute. Unity's JsonUtility handles only serialised fields.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    /// <summary>
    /// A real HTTP request, done when it is created. The setting WWW_HOST (e.g.
    /// http://127.0.0.1:8089) replaces the scheme and host of every URL.
    /// </summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; private set; }
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone { get { return true; } }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            string host = Environment.GetEnvironmentVariable("WWW_HOST");
            if (!string.IsNullOrEmpty(host))
            {
                var uri = new Uri(url);
                url = host.TrimEnd('/') + uri.PathAndQuery;
            }
            this.url = url;
            try
            {
                var request = form == null
                    ? new HttpRequestMessage(HttpMethod.Get, url)
                    : new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) };
                using (HttpResponseMessage response = client.Send(request))
                {
                    text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException?.Message ?? e.Message;
            }
        }

        public void Dispose() { }
    }
}
