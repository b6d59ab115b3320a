// Stand-in for the Unity engine (not Unity itself): scene objects, components, the frame loop,
// time and input, with only the members that the game's scripts and play/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>The object leaves the scene at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Destroying a component does nothing here, unlike Unity, which removes that
            // component.
            if (obj is GameObject gameObject)
                Loop.destroyed.Add(gameObject);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Loop.objects.Add(this);
        }

        /// <summary>Turning an object back on sends OnEnable to the behaviours that have woken.</summary>
        public void SetActive(bool value)
        {
            // Unity also sends OnDisable when an object is turned off and wakes never-woken
            // behaviours at once. Here turning off sends nothing, and unwoken behaviours wait for
            // the next Loop.Frame.
            bool turnedOn = value && !activeSelf;
            activeSelf = value;
            if (turnedOn)
                foreach (var behaviour in GetComponents<MonoBehaviour>().Where(b => b.awoken))
                    behaviour.Send("OnEnable");
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs Awake and OnEnable inside AddComponent on an active object. Here they
            // wait for the next Loop.Frame.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Loop.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken;

        /// <summary>Runs the routine to its first yield now; the loop resumes it later.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Loop.Resume(new Loop.Coroutine { owner = this, routine = routine });
        }

        /// <summary>Calls the message method of that name, private ones included, if the script has one.</summary>
        internal void Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                messages[key] = method;
            }
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Transform : Component
    {
        Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Unlike Unity, the parent's localScale never enters world positions.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.Inverse() * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse() * value;
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform newParent)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            parent = newParent;
            position = worldPosition;
            rotation = worldRotation;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public readonly string menuItem;

        public ContextMenu(string itemName)
        {
            menuItem = itemName;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Unity's deltaTime varies from frame to frame. Here it is always the fixed 0.02, and one
        /// FixedUpdate runs per frame.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
        public static float fixedDeltaTime => 0.02f;
        public static float timeSinceLevelLoad => Loop.frame * fixedDeltaTime;
    }

    public static class Input
    {
        static readonly HashSet<string> pressed = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>
        /// An unknown button name reads false here, where Unity throws.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;

        /// <summary>The host's press: GetButtonDown reads true during the next frame only.</summary>
        public static void Press(string buttonName) => pressed.Add(buttonName);

        /// <summary>The host's stick: the axis keeps this value until set again.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void Clear(bool axesToo)
        {
            pressed.Clear();
            if (axesToo)
                axes.Clear();
        }
    }

    /// <summary>
    /// The stand-in's own frame loop, which the host calls in place of Unity's player loop.
    /// </summary>
    public static class Loop
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int resumeFrame;
            public float resumeTime;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;

        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Clears the scene, the clock and the input, for a new level.</summary>
        public static void Reset()
        {
            objects.Clear();
            destroyed.Clear();
            coroutines.Clear();
            frame = 0;
            Input.Clear(true);
            Physics2D.Clear();
            Shader.globals.Clear();
            Gizmos.drawn.Clear();
        }

        /// <summary>Runs one frame of Time.fixedDeltaTime.</summary>
        public static void Frame()
        {
            frame++;
            var waking = Behaviours(false).Where(b => !b.awoken).ToList();
            foreach (var behaviour in waking)
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
                behaviour.Send("OnEnable");
            }
            foreach (var behaviour in waking)
                behaviour.Send("Start");
            foreach (var behaviour in Behaviours(true))
                behaviour.Send("FixedUpdate");
            Physics2D.Step(Time.fixedDeltaTime);
            foreach (var behaviour in Behaviours(true))
                if (behaviour.enabled && behaviour.gameObject.activeSelf)
                    behaviour.Send("Update");
            foreach (var coroutine in coroutines.ToList())
                if (frame >= coroutine.resumeFrame && Time.timeSinceLevelLoad >= coroutine.resumeTime)
                {
                    coroutines.Remove(coroutine);
                    Resume(coroutine);
                }
            objects.RemoveAll(destroyed.Contains);
            coroutines.RemoveAll(c => !objects.Contains(c.owner.gameObject));
            destroyed.Clear();
            Input.Clear(false);
        }

        /// <summary>Sends a message to every behaviour on an active object, as the editor does with OnDrawGizmos.</summary>
        public static void Send(string message)
        {
            foreach (var behaviour in Behaviours(false))
                behaviour.Send(message);
        }

        static List<MonoBehaviour> Behaviours(bool enabledOnly) => objects.Where(o => o.activeSelf)
            .SelectMany(o => o.GetComponents<MonoBehaviour>())
            .Where(b => !enabledOnly || (b.enabled && b.awoken)).ToList();

        internal static void Resume(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
                return;
            // Any yielded value other than WaitForSeconds resumes the coroutine on the next frame.
            // A yielded nested routine is not run, as it would be in Unity.
            var wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.resumeFrame = frame + 1;
            coroutine.resumeTime = wait == null ? 0f : Time.timeSinceLevelLoad + wait.seconds;
            coroutines.Add(coroutine);
        }
    }
}
