// Stand-in for Unity's value types and static services: vectors, Color, Rect, Mathf, Random,
// Time, Screen, Input, Application, PlayerPrefs (kept in memory for the run), Resources, Debug
// (to standard error) and the inspector attributes. What a device would do is printed as a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static Vector2 up { get { return new Vector2(0, 1); } }
        public static Vector2 right { get { return new Vector2(1, 0); } }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return FormattableString.Invariant($"({x:0.###}, {y:0.###})"); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
        public override string ToString() { return FormattableString.Invariant($"({x:0.###}, {y:0.###}, {z:0.###})"); }
    }

    public struct Quaternion
    {
        /// <summary>
        /// The struct has no components, so identity holds no rotation, unlike Unity's identity (0,
        /// 0, 0, 1).
        /// </summary>
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() { return FormattableString.Invariant($"(x:{x:0.###}, y:{y:0.###}, width:{width:0.###}, height:{height:0.###})"); }
    }

    public static class Mathf
    {
        public static int Abs(int v) { return Math.Abs(v); }
        public static float Abs(float v) { return Math.Abs(v); }
        public static float Sign(float v) { return v >= 0 ? 1 : -1; }
        public static float Sqrt(float v) { return (float)Math.Sqrt(v); }
        public static float Pow(float v, float p) { return (float)Math.Pow(v, p); }
        public static int CeilToInt(float v) { return (int)Math.Ceiling(v); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        /// <summary>max is exclusive.</summary>
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Time
    {
        /// <summary>Seconds since the start; each frame adds 0.02.</summary>
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>The host sets the device's size.</summary>
        public static int width { get; set; } = 720;
        /// <summary>
        /// Fixed defaults of 720 by 1280 hold until the host changes them, whereas Unity reports
        /// the actual display size.
        /// </summary>
        public static int height { get; set; } = 1280;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static bool mouseUp;
        internal static KeyCode? keyUp;
        /// <summary>The pointer in screen pixels; the host sets it.</summary>
        public static Vector3 mousePosition { get; set; }
        /// <summary>
        /// Only button 0 can report a release here, from the single mouseUp flag, while Unity
        /// tracks each mouse button separately.
        /// </summary>
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        /// <summary>
        /// keyUp holds one key at a time, while Unity can report several keys released in the same
        /// frame.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return keyUp == key; }
    }

    public static class Application
    {
        /// <summary>Where Resources/ is read and written; the build output folder unless set.</summary>
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/');
        public static string loadedLevelName { get; internal set; }
        public static void LoadLevel(string name) { Engine.LoadScene(name); }
        public static void OpenURL(string url) { Console.WriteLine("url opened: " + url); }
        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.quit = true;
        }
    }

    public static class PlayerPrefs
    {
        internal static SortedDictionary<string, object> prefs = new SortedDictionary<string, object>();
        public static int GetInt(string key, int defaultValue) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue) { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        /// <summary>The stored preferences, one "key=value" each: a hook for the host.</summary>
        public static IEnumerable<string> All() { return prefs.Select(p => p.Key + "=" + p.Value); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>A registered prefab, else the text asset dataPath/Resources/path.txt, else null.</summary>
        public static Object Load(string path)
        {
            if (Engine.prefabs.TryGetValue(path, out Object prefab)) return prefab;
            string file = Application.dataPath + "/Resources/" + path + ".txt";
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
    }

    public class MultilineAttribute : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class HideInInspector : Attribute { }
}
