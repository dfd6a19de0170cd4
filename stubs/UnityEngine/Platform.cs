// Stand-in for Unity's device side: Time, Input, Screen, Application, PlayerPrefs, Debug and the
// Android Java bridge. Time, input and the screen are values the host sets; there is no device here,
// so Application.OpenURL, Application.Quit and every Android call write a log line instead.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        Return,
        Escape,
        KeypadEnter
    }

    public static class Input
    {
        // Set by the host for each frame.
        public static Touch[] touches = new Touch[0];
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        public static int touchCount { get { return touches.Length; } }
        /// <summary>
        /// Mouse input never reports anything here, touches included; Unity by default also reports
        /// the first touch as the mouse.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1440 by 2560 screen that code may assign; Unity's Screen.width and Screen.height
        /// are read-only and report the real display.
        /// </summary>
        public static int width = 1440;
        public static int height = 2560;
    }

    public enum RuntimePlatform
    {
        Android,
        WindowsPlayer,
        WindowsEditor
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// Fixed values: the scripts always see Android with a network, whatever the machine; both
        /// are read-only in Unity.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // Raised by Quit, for the host to end the run.
        public static event Action QuitRequested;

        public static void OpenURL(string url)
        {
            Debug.Log("open url: " + url);
        }

        public static void Quit()
        {
            Debug.Log("application: quit");
            QuitRequested?.Invoke();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("error: " + message);
        }
    }

    // The phone's key-value store, kept in one text file: a line a key, "type<TAB>key<TAB>value".
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> __valuesM;
        private static string __pathM = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FlakDefense", "PlayerPrefs.txt");

        public static string Path
        {
            get { return __pathM; }
            set
            {
                __pathM = value;
                __valuesM = null;
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (__valuesM == null)
                {
                    __valuesM = new Dictionary<string, object>();
                    if (File.Exists(__pathM))
                    {
                        foreach (string line in File.ReadAllLines(__pathM))
                        {
                            string[] parts = line.Split('\t', 3);
                            __valuesM[parts[1]] = parts[0] == "int" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                                : parts[0] == "float" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)parts[2].Replace("\\n", "\n");
                        }
                    }
                }
                return __valuesM;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key) { return Values.TryGetValue(key, out object value) && value is int i ? i : 0; }
        public static float GetFloat(string key) { return Values.TryGetValue(key, out object value) && value is float f ? f : 0.0f; }
        public static string GetString(string key) { return Values.TryGetValue(key, out object value) && value is string s ? s : string.Empty; }

        /// <summary>
        /// Only Save writes the file; Unity also writes the preferences when the application quits,
        /// which Application.Quit here does not.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(__pathM)));
            File.WriteAllLines(__pathM, Values.Select(pair => string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}",
                pair.Value is int ? "int" : pair.Value is float ? "float" : "string", pair.Key, pair.Value.ToString().Replace("\n", "\\n"))));
        }
    }

    // No Android runtime here: each call writes a log line, and a call that returns an object
    // returns a new stand-in object named after the call.
    public class AndroidJavaObject
    {
        private readonly string _classNameM;

        public AndroidJavaObject(string className, params object[] args)
        {
            _classNameM = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Invoke<T>(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Invoke<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(_classNameM + "." + fieldName);
        }

        // No Java reference is held here, so there is nothing to release.
        public void Dispose()
        {
        }

        public override string ToString()
        {
            return _classNameM;
        }

        private T Invoke<T>(string methodName, object[] args)
        {
            string call = _classNameM + "." + methodName + "(" + string.Join(", ", args) + ")";
            Debug.Log("android: " + call);
            return Result<T>(call);
        }

        private static T Result<T>(string name)
        {
            if (typeof(T) == typeof(string))
            {
                // A string result is the call's own text, and other value types get their default,
                // where Android would return real values.
                return (T)(object)name;
            }
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
