// Stand-in for the Unity engine's scene model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform, plus Engine, the hooks by which the console player and the tests
// play the engine's part (scenes and prefabs by name, frames, pointer and key input, a reset).
// No rendering and no physics: messages (Awake, Start, Update, FixedUpdate, OnMouseDown,
// OnMouseUp) are found by name, private ones too, and only active objects get them. A script's
// exception is logged to standard error and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject go = Engine.Clone((GameObject)original, null);
            go.transform.position = position;
            Engine.Awake(go);
            return go;
        }

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            GameObject go = Engine.Clone((GameObject)original, null);
            go.transform.SetParent(parent, worldPositionStays);
            Engine.Awake(go);
            return go;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Live().SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.SetParent(null, false);
                Engine.Forget(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }

        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, destroyed;

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) { active = value; }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (!Engine.building && activeInHierarchy) Engine.Send(c, "Awake");
            return c;
        }

        /// <summary>Finds an active object by name, or by a path "a/b" from an object named a.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.Live().Where(go => go.name == parts[0]))
            {
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        /// <summary>The copy Instantiate makes; a component with state of its own gives it a fresh one.</summary>
        internal virtual Component Copy() { return (Component)MemberwiseClone(); }
        public override string ToString() { return gameObject.name; }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) { Engine.Step(this, routine); }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Position is the parent's position plus localPosition; rotation and scale do not
    /// carry over to children.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        /// <summary>Finds a child, active or not, by name or by a path "a/b".</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }
    }

    /// <summary>The host's side of the engine: what a Unity build does around the scripts.</summary>
    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public IEnumerator body; public float at; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static List<Routine> routines = new List<Routine>();
        static string pendingScene;
        internal static bool building;

        /// <summary>Set by Application.Quit.</summary>
        public static bool quit;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Builds a prefab, kept out of the scene, for Resources.Load(name).</summary>
        public static void RegisterPrefab(string name, Func<GameObject> build)
        {
            building = true;
            GameObject go = build();
            building = false;
            Forget(go);
            prefabs[name] = go;
        }

        /// <summary>Loads a scene now: the scene's objects are destroyed, the new ones built and
        /// woken. Scripts' loads wait for the end of the frame.</summary>
        public static void Load(string name)
        {
            foreach (GameObject go in objects.ToList()) Forget(go);
            routines.Clear();
            building = true;
            scenes[name]();
            building = false;
            Application.loadedLevelName = name;
            Console.WriteLine("scene loaded: " + name);
            foreach (GameObject go in Live()) Awake(go, false);
        }

        /// <summary>One frame: Start where due, FixedUpdate, Update, due coroutines, then a scene
        /// load asked for during the frame. Time.time advances 0.02 s.</summary>
        public static void Frame()
        {
            StartAll();
            foreach (MonoBehaviour mb in Behaviours()) if (Alive(mb)) Send(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in Behaviours()) if (Alive(mb)) Send(mb, "Update");
            foreach (Routine r in routines.ToList())
            {
                if (!Alive(r.owner)) routines.Remove(r);
                else if (Time.time >= r.at - 0.001f)
                {
                    routines.Remove(r);
                    Step(r.owner, r.body);
                }
            }
            Input.mouseUp = false;
            Input.keyUp = null;
            Time.time += 0.02f;
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                Load(scene);
                StartAll();
            }
        }

        /// <summary>A press on the object's collider.</summary>
        public static void Press(GameObject go) { SendAll(go, "OnMouseDown"); }

        /// <summary>A release on the object's collider; Input.GetMouseButtonUp(0) holds for the frame.</summary>
        public static void Release(GameObject go)
        {
            Input.mouseUp = true;
            SendAll(go, "OnMouseUp");
        }

        /// <summary>A key released, seen by Input.GetKeyUp for the next frame.</summary>
        public static void KeyUp(KeyCode key) { Input.keyUp = key; }

        /// <summary>Active objects in the order made.</summary>
        public static List<GameObject> Live() { return objects.Where(go => go.activeInHierarchy).ToList(); }

        /// <summary>Every component of the object, its Transform first, as an inspector lists them.</summary>
        public static List<Component> Components(GameObject go)
        {
            return new List<Component> { go.transform }.Concat(go.components).ToList();
        }

        /// <summary>Forgets every object, scene, prefab, preference, saved game and setting.</summary>
        public static void Reset()
        {
            objects.Clear();
            prefabs.Clear();
            scenes.Clear();
            started.Clear();
            routines.Clear();
            pendingScene = null;
            quit = false;
            Time.time = 0;
            PlayerPrefs.prefs.Clear();
            Input.mouseUp = false;
            Input.keyUp = null;
            Screen.width = 720;
            Screen.height = 1280;
            Application.dataPath = AppContext.BaseDirectory.TrimEnd('/');
            Social.refuseSignIn = false;
            Social.localUser = new SocialPlatforms.LocalUser();
            AdBuddizBinding.RewardedVideo.ready = true;
            AdBuddizBinding.RewardedVideo.watchedToEnd = true;
            AdBuddizRewardedVideoManager.Clear();
            GooglePlayGames.BasicApi.SavedGame.SavedGameClient.games.Clear();
        }

        internal static void LoadScene(string name)
        {
            if (scenes.ContainsKey(name)) pendingScene = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded");
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject go = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
            go.active = original.active;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localScale = original.transform.localScale;
            go.transform.SetParent(parent, false);
            foreach (Component c in original.components)
            {
                Component copy = c.Copy();
                copy.gameObject = go;
                go.components.Add(copy);
            }
            foreach (Transform child in original.transform.children.ToList()) Clone(child.gameObject, go.transform);
            return go;
        }

        internal static void Awake(GameObject go, bool children = true)
        {
            if (!go.activeInHierarchy) return;
            SendAll(go, "Awake");
            if (children) foreach (Transform t in go.transform.children.ToList()) Awake(t.gameObject);
        }

        internal static void Forget(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform t in go.transform.children) Forget(t.gameObject);
        }

        internal static void Step(MonoBehaviour owner, IEnumerator body)
        {
            if (body.MoveNext())
            {
                float wait = body.Current is WaitForSeconds w ? w.seconds : 0;
                routines.Add(new Routine { owner = owner, body = body, at = Time.time + wait });
            }
        }

        internal static void Send(Component c, string message)
        {
            MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                m?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Debug.LogError(e.InnerException);
            }
        }

        static void SendAll(GameObject go, string message)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Send(mb, message);
        }

        static List<MonoBehaviour> Behaviours() { return Live().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList(); }

        static bool Alive(MonoBehaviour mb)
        {
            return !mb.gameObject.destroyed && mb.gameObject.activeInHierarchy && mb.gameObject.components.Contains(mb);
        }

        static void StartAll()
        {
            List<MonoBehaviour> due;
            while ((due = Behaviours().Where(mb => !started.Contains(mb)).ToList()).Count > 0)
            {
                foreach (MonoBehaviour mb in due) if (Alive(mb) && started.Add(mb)) Send(mb, "Start");
            }
        }
    }
}
