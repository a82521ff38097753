// Stand-in for Unity's engine: a plain replacement of the UnityEngine API that the game's scripts,
// the start in example/ and the tests call, with Unity's behaviour where the scripts rely on it.
// Here: objects, components, scripts and the player loop that runs them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        bool destroyed;

        public string name { get; set; }

        /// <summary>The object leaves the scene: from now on it compares equal to null, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            (obj as GameObject)?.SetActive(false);
        }

        public static bool operator ==(Object x, Object y) =>
            ReferenceEquals(x, y) || (x is null || x.destroyed) && (y is null || y.destroyed);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);

        /// <summary>
        /// Showing an object wakes the scripts that become active for the first time; hiding it
        /// stops the coroutines of every script that is no longer active.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
            {
                Wake();
            }
            else
            {
                PlayerLoop.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
            }
        }

        void Wake()
        {
            if (!activeInHierarchy) return;
            foreach (var script in components.OfType<MonoBehaviour>().ToList()) script.Awaken();
            foreach (var child in transform.children.ToList()) child.gameObject.Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour script)
            {
                PlayerLoop.scripts.Add(script);
                if (activeInHierarchy) script.Awaken();
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the method on every script of an active object, as the host does with physics messages.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (var script in components.OfType<MonoBehaviour>().ToList()) script.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }
        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        bool awake, started;

        /// <summary>Runs the named IEnumerator method of this script to its first yield.</summary>
        public void StartCoroutine(string methodName) => PlayerLoop.Resume(this, (IEnumerator)Call(methodName));

        internal void Awaken()
        {
            if (awake) return;
            awake = true;
            Call("Awake");
        }

        internal void Tick()
        {
            if (!started)
            {
                started = true;
                Call("Start");
            }
            Call("Update");
            if (GetComponent<Animator>() is { enabled: true }) Call("OnAnimatorIK", 0);
        }

        /// <summary>Calls a message method by name, private too, as Unity does; a script without it is skipped.</summary>
        internal object Call(string methodName, params object[] args)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }
    }

    /// <summary>
    /// The host's frame, which Unity runs itself: the start and the tests call Frame once a frame.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, float resume)> routines =
            new List<(MonoBehaviour, IEnumerator, float)>();

        /// <summary>
        /// Advances Time by seconds times timeScale, runs Start and Update of every enabled script on
        /// an active object (also at timeScale 0), then resumes the coroutines whose wait has passed.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var script in scripts.ToList())
            {
                if (script.enabled && script.gameObject.activeInHierarchy) script.Tick();
            }
            foreach (var r in routines.ToList())
            {
                if (r.resume <= Time.time && routines.Remove(r)) Resume(r.owner, r.routine);
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }

        /// <summary>Forgets every script, coroutine, the time and PlayerPrefs, as a new play session starts.</summary>
        public static void Clear()
        {
            scripts.Clear();
            routines.Clear();
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
        }
    }
}
