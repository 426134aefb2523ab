// Stand-in for the Unity engine's platform services: Time, Debug, Application, Resources (text
// assets under the output's Resources/ folder), PlayerPrefs (kept in memory, saved to one file
// named by the PLAYERPREFS_FILE setting), WWW (a real HTTP POST; WWW_BASE_URL replaces the
// scheme, host and port of the URL the code names) and AndroidJavaClass (dispatched to classes
// marked with AndroidJavaStandIn).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Starts at one thirtieth of a second and changes only when set internally, while Unity
        /// measures each frame.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1f / 30;
        /// <summary>
        /// Same as time here, while Unity's fixedTime advances in fixed-timestep steps.
        /// </summary>
        public static float fixedTime { get { return time; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// Only prints the URL, while Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void Quit() { Console.WriteLine("Application.Quit"); Engine.Quit(); }
    }

    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static TextAsset Read(string file)
        {
            return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) };
        }

        public static Object Load(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : Read(file);
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            // The type argument is ignored: every file directly in the folder comes back as a
            // TextAsset, sorted by name.
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(f => (Object)Read(f)).ToArray();
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        static string file;

        // Reads the stored preferences from a file (none: empty); Save writes them back there.
        public static void Load(string path)
        {
            file = path;
            values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                : new Dictionary<string, JsonElement>();
        }

        static void Set(string key, object value) { values[key] = JsonSerializer.SerializeToElement(value); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement v;
            return values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement v;
            return values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }

        public static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public string text = string.Empty;
        public string error;
        public bool isDone;

        public WWW(string url, WWWForm form)
        {
            string baseUrl = Environment.GetEnvironmentVariable("WWW_BASE_URL");
            if (!string.IsNullOrEmpty(baseUrl))
                url = new Uri(new Uri(baseUrl), new Uri(url).PathAndQuery).ToString();
            try
            {
                // Sent synchronously in the constructor, so isDone is already true when it
                // returns; Unity's WWW downloads in the background and becomes done later.
                HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) });
                text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }
    }

    // Marks a class that stands in for the named Java class of an Android plug-in.
    [AttributeUsage(AttributeTargets.Class)]
    public class AndroidJavaStandInAttribute : Attribute
    {
        public string JavaClass;
        public AndroidJavaStandInAttribute(string javaClass) { JavaClass = javaClass; }
    }

    public class AndroidJavaObject
    {
        /// <summary>
        /// Arguments are ignored and no Java object is created.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, Type> standIns = new Dictionary<string, Type>();
        readonly Type standIn;

        public AndroidJavaClass(string className) : base(className)
        {
            if (!standIns.TryGetValue(className, out standIn))
            {
                standIn = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !a.FullName.StartsWith("System") && !a.FullName.StartsWith("Microsoft"))
                    .SelectMany(a => a.GetExportedTypes())
                    .FirstOrDefault(t => t.GetCustomAttribute<AndroidJavaStandInAttribute>()?.JavaClass == className);
                if (standIn == null) throw new InvalidOperationException("No Java class " + className);
                standIns[className] = standIn;
            }
        }

        public void CallStatic(string methodName, params object[] args) { CallStatic<object>(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            MethodInfo m = standIn.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .First(mi => mi.Name == methodName && mi.GetParameters().Length == args.Length);
            return (T)m.Invoke(null, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            MemberInfo member = standIn.GetMember(fieldName, BindingFlags.Public | BindingFlags.Static).First();
            return (T)(member is FieldInfo ? ((FieldInfo)member).GetValue(null) : ((PropertyInfo)member).GetValue(null));
        }
    }
}
