// Stand-in for Unity's built-in components and services that the scripts call: Animator, the
// renderers (no drawing), TextMesh, Camera, Sprite, audio (a played clip is printed), UI Text and
// Button, UnityEvents, SceneManager, Social (the sign-in service: answers success unless a test
// sets refuseSignIn), and the Android Java bridge (an activity started is printed).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        /// <summary>A trigger stays set: nothing here plays the animation that would consume it.</summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out bool v) && v; }

        internal override Component Copy()
        {
            Animator copy = (Animator)base.Copy();
            copy.parameters = new Dictionary<string, bool>(parameters);
            return copy;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public int sortingOrder { get; set; }
    }

    public class LineRenderer : Component
    {
        public void SetColors(Color start, Color end) { }
        public void SetPosition(int index, Vector3 position) { }
        public void SetWidth(float start, float end) { }
    }

    public class MeshRenderer : Component
    {
        public string sortingLayerName { get; set; }
        public int sortingOrder { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound played: " + clip.name); }
    }

    /// <summary>An orthographic camera 10 units high, drawn into rect, a share of the screen.</summary>
    public class Camera : Behaviour
    {
        const float Height = 10;

        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = Height / (rect.height * Screen.height);
            return transform.position + new Vector3((p.x - (rect.x + rect.width / 2) * Screen.width) * unit, (p.y - (rect.y + rect.height / 2) * Screen.height) * unit, p.z);
        }

        /// <summary>The inverse of ScreenToWorldPoint, for the host that points at things.</summary>
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float unit = Height / (rect.height * Screen.height);
            Vector3 d = w - transform.position;
            return new Vector3(d.x / unit + (rect.x + rect.width / 2) * Screen.width, d.y / unit + (rect.y + rect.height / 2) * Screen.height, d.z);
        }
    }

    public static class Social
    {
        /// <summary>Set by a test for a sign-in that is refused.</summary>
        public static bool refuseSignIn;

        public static SocialPlatforms.LocalUser localUser { get; internal set; } = new SocialPlatforms.LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine("achievement reported: " + achievementID + " " + progress);
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("score reported: " + board + " " + score);
            callback(true);
        }
    }

    public class AndroidJavaObject
    {
        List<string> calls = new List<string>();

        public AndroidJavaObject(string className) { }

        /// <summary>Records the call; an Intent's builder methods return the Intent.</summary>
        public T Call<T>(string method, params object[] args) where T : class
        {
            calls.Add(method + " " + string.Join("=", args));
            return this as T;
        }

        /// <summary>startActivity prints the intent it was given.</summary>
        public void Call(string method, params object[] args)
        {
            if (method == "startActivity") Console.WriteLine("share started: " + string.Join("; ", ((AndroidJavaObject)args[0]).calls));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        /// <summary>The Intent's constants, and UnityPlayer's current activity.</summary>
        public T GetStatic<T>(string field)
        {
            object value = field == "currentActivity" ? new AndroidJavaObject("android.app.Activity")
                : field == "ACTION_SEND" ? "android.intent.action.SEND"
                : "android.intent.extra." + field.Substring("EXTRA_".Length);
            return (T)value;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = !Social.refuseSignIn;
            Console.WriteLine(authenticated ? "signed in" : "sign-in refused");
            callback(authenticated);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform { }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToList()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; }
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick { get; private set; } = new Events.UnityEvent();

        /// <summary>Listeners added by scripts are not copied.</summary>
        internal override Component Copy()
        {
            Button copy = (Button)base.Copy();
            copy.onClick = new Events.UnityEvent();
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) { Engine.LoadScene(name); }
    }
}
