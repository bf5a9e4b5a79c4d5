// Stand-in for Unity's UnityEngine runtime classes and value types (Application, PlayerPrefs, Debug,
// Screen, Input, Time, Color, vectors), only the members that the hub's scripts use. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Log,
        Exception
    }

    public enum KeyCode
    {
        Tab = 9,
        LeftShift = 304
    }

    public static class Application
    {
        #region Variables
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event Func<bool> wantsToQuit;

        public static string streamingAssetsPath { get; private set; }
        public static string persistentDataPath { get; private set; }
        public static string companyName { get; private set; }
        public static string productName { get; private set; }
        public static bool runInBackground { get; set; }
        #endregion

        #region Methods
        public static void Quit()
        {
            Host.Quit();
        }

        internal static void Reset(string dataFolder, string company, string product)
        {
            logMessageReceived = null;
            wantsToQuit = null;
            companyName = company;
            productName = product;
            streamingAssetsPath = Path.Combine(Path.GetFullPath(dataFolder), product + "_Data", "StreamingAssets");
            persistentDataPath = Path.Combine(Path.GetFullPath(dataFolder), "persistent", company, product);
            Directory.CreateDirectory(streamingAssetsPath);
            Directory.CreateDirectory(persistentDataPath);
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            Console.Error.WriteLine("[" + type + "] " + condition + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static bool AllowQuit()
        {
            return wantsToQuit == null || wantsToQuit.GetInvocationList().Cast<Func<bool>>().All(handler => handler());
        }
        #endregion
    }

    /// <summary>
    /// Kept in a file under persistentDataPath, so that the values last from one run to the next.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values = new Dictionary<string, string>();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return values.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            // The file is written on every change in this stub, while Unity writes PlayerPrefs to
            // disk only on PlayerPrefs.Save or when the application quits.
            Save();
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            Save();
        }

        internal static void Load()
        {
            values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        private static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // A null message logs an empty line here, unlike Unity, which logs "Null".
            Application.Log(message + "", "", LogType.Log);
        }

        public static void LogError(object message)
        {
            Application.Log(message + "", "", LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        /// <summary>
        /// Width and height change at once here and fullscreen is ignored, whereas Unity applies a
        /// resolution change only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        /// <summary>
        /// A key held for a frame by the host goes down in that frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return held.Contains(key);
        }

        internal static void Hold(KeyCode[] keys)
        {
            held = new HashSet<KeyCode>(keys);
        }

        internal static void EndFrame()
        {
            held.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds;
            time += seconds;
        }

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
        }
    }

    public static class Mathf
    {
        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        /// <summary>
        /// isDone is always true here, so every operation counts as finished at once, while in
        /// Unity it turns true only when the operation completes.
        /// </summary>
        public virtual bool isDone
        {
            get { return true; }
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black
        {
            get { return new Color(0f, 0f, 0f, 1f); }
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        private static byte ToByte(float f)
        {
            return (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class NonReorderableAttribute : Attribute
    {
    }
}
