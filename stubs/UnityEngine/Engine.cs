// Stand-in for the Unity engine, not the real engine: the frame loop that the host runs (life cycle,
// coroutines, Invoke, agents, triggers, destruction), time, input and the application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static int frameCount { get; private set; }
        public static int errors { get; private set; }
        public static bool quitRequested { get; internal set; }
        internal static double now => frameCount / 60.0;

        /// <summary>Every live object, in the order it was made.</summary>
        public static IEnumerable<GameObject> Objects => objects;

        /// <summary>Runs one frame of 1/60 s, in the engine's order.</summary>
        public static void Frame()
        {
            frameCount++;
            var all = objects.ToArray();
            Starts(all);
            foreach (var b in Behaviours(all))
                if (b.started && b.enabled && Live(b)) Send(b, "Update");
            foreach (var c in coroutines.ToArray())
                if (c.owner is not null && (c.resumeTime >= 0 ? now + 1e-6 >= c.resumeTime : frameCount >= c.resumeFrame)) Step(c);
            foreach (var call in invokes.ToArray())
            {
                if (now + 1e-6 < call.due) continue;
                invokes.Remove(call);
                if (!call.owner.destroyed) Send(call.owner, call.method);
            }
            foreach (var agent in all.SelectMany(o => o.components).OfType<NavMeshAgent>().ToArray())
                if (agent.enabled && Live(agent)) agent.Step();
            // In this stub triggers are handled after Update and the coroutines; in Unity the
            // physics step and its trigger messages come before Update in a frame.
            Physics.Step(all);
            foreach (var gameObject in doomed.ToArray()) Kill(gameObject);
            doomed.Clear();
            Input.EndFrame();
        }

        /// <summary>A click is handled in the event system's Update, after the frame's Starts: the host calls this before it.</summary>
        public static void StartNew() => Starts(objects.ToArray());

        static void Starts(GameObject[] all)
        {
            foreach (var b in Behaviours(all))
                if (!b.started && b.enabled && Live(b)) { b.started = true; Send(b, "Start"); }
        }

        /// <summary>Drops the whole scene, as loading a new one does, and sets time and input back.</summary>
        public static void Reset()
        {
            foreach (var gameObject in objects)
            {
                gameObject.destroyed = true;
                foreach (var c in gameObject.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            Physics.touching.Clear();
            Input.Clear();
            Cursor.current = null;
            frameCount = 0;
            errors = 0;
            quitRequested = false;
        }

        /// <summary>Runs a call as the engine runs a script's: an exception is logged, not thrown.</summary>
        public static void Call(Action action)
        {
            try { action(); }
            catch (Exception e) { Log(e); }
        }

        static void Log(Exception e)
        {
            errors++;
            Console.Error.WriteLine(e);
        }

        static IEnumerable<MonoBehaviour> Behaviours(IEnumerable<GameObject> all) =>
            all.SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray());

        static bool Live(Component c) => !c.destroyed && c.gameObject.activeInHierarchy;

        // Calls a method by name, whatever its access, if the behaviour's class has one, and returns its result.
        internal static object Send(MonoBehaviour behaviour, string name, params object[] args)
        {
            var type = behaviour.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                methods[(type, name)] = method;
            }
            if (method == null) return null;
            try { return method.Invoke(behaviour, args); }
            catch (TargetInvocationException e) { Log(e.InnerException); return null; }
        }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) Send(behaviour, "OnEnable");
        }

        internal static void ActiveChanged(GameObject gameObject, bool wasActive)
        {
            bool isActive = gameObject.activeInHierarchy;
            if (!wasActive && isActive) Activate(gameObject);
            // Deactivation only stops coroutines in this stub; Unity also sends OnDisable to each
            // enabled script.
            if (wasActive && !isActive)
                foreach (var b in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) StopCoroutines(b, c => true);
        }

        static void Activate(GameObject gameObject)
        {
            if (!gameObject.active) return;
            foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (!b.destroyed && gameObject.activeInHierarchy) Awaken(b);
            foreach (var child in gameObject.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name = null)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            bool more;
            try { more = coroutine.routine.MoveNext(); }
            catch (Exception e) { Log(e); more = false; }
            if (!more || coroutine.owner is null)
            {
                coroutine.owner = null;
                coroutines.Remove(coroutine);
                return;
            }
            // null, a WWW or anything else resumes next frame.
            coroutine.resumeTime = coroutine.routine.Current is WaitForSeconds wait ? now + wait.seconds : -1;
            // Unity instead holds a coroutine that yields a WWW until the download ends, and one
            // that yields another Coroutine until that one finishes.
            coroutine.resumeFrame = frameCount + 1;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, owner) && which(c)).ToArray())
            {
                c.owner = null;
                coroutines.Remove(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, now + time));

        internal static void Destroy(Object obj)
        {
            // In this stub a component is marked destroyed at once, while Unity defers it, as it
            // does a GameObject, until after the current Update loop.
            if (obj is GameObject gameObject) { if (!doomed.Contains(gameObject)) doomed.Add(gameObject); }
            else if (obj is not null) obj.destroyed = true;
        }

        static void Kill(GameObject gameObject)
        {
            if (gameObject.destroyed) return;
            foreach (var child in gameObject.transform.children.ToArray()) Kill(child.gameObject);
            // No OnDisable or OnDestroy is sent in this stub, unlike Unity, which calls both on
            // each destroyed script.
            foreach (var c in gameObject.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b, x => true);
                    invokes.RemoveAll(i => ReferenceEquals(i.owner, b));
                }
            }
            gameObject.transform.Attach(null);
            gameObject.destroyed = true;
            objects.Remove(gameObject);
        }

        // Instantiate: copies the object with its children and components; references to parts of the
        // original point to the same parts of the copy. The copy has no parent and joins play if active.
        internal static GameObject Clone(GameObject original, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, null, map);
            foreach (var pair in map)
                if (pair.Key is Component source) CopyFields(source, (Component)pair.Value, map);
            copy.name = original.name + "(Clone)";
            copy.SetActive(original.active);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.active = parent is not null && original.active;
            copy.transform.Attach(parent);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Skip(1))
            {
                var component = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(component);
                map[c] = component;
            }
            foreach (var child in original.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        // The engine's own fields are all copied; a script's public fields are (its private ones start fresh).
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
#pragma warning disable SYSLIB0050 // [NonSerialized] marks the engine's own bookkeeping, as in the engine
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && (f.IsPublic || t.Assembly == typeof(Object).Assembly)) yield return f;
#pragma warning restore SYSLIB0050
        }

        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(source.GetType())) f.SetValue(copy, Remap(f.GetValue(source), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        // As the engine's serializer does, a script's public strings, arrays and lists start empty, not null.
        internal static void InitSerializedFields(Component component)
        {
            foreach (var f in SerializedFields(component.GetType()))
            {
                if (f.GetValue(component) != null || f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                if (f.FieldType == typeof(string)) f.SetValue(component, "");
                else if (f.FieldType.IsArray) f.SetValue(component, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(component, Activator.CreateInstance(f.FieldType));
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always 1/60 s in this stub; Unity's deltaTime is the measured time of the last frame.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;
        public static float time => (float)Engine.now;
        /// <summary>
        /// The frame clock in this stub; Unity's counts real time since startup, apart from frames.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.now;
    }

    /// <summary>
    /// Only two keys exist in this stub; Unity's KeyCode has one for each key and mouse button.
    /// </summary>
    public enum KeyCode { Space, Escape }

    /// <summary>Input as the host sets it: keys by name ("f", "0", "space", "mouse0"), axes and the mouse.</summary>
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKey(KeyCode key) => GetKey(Name(key));
        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(Name(key));
        public static bool GetMouseButton(int button) => GetKey("mouse" + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown("mouse" + button);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0f;

        public static void SetKey(string name, bool isHeld)
        {
            if (isHeld && held.Add(name)) down.Add(name);
            if (!isHeld) held.Remove(name);
        }

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        static string Name(KeyCode key) => key.ToString().ToLowerInvariant();

        internal static void EndFrame() => down.Clear();

        internal static void Clear()
        {
            held.Clear();
            down.Clear();
            axes.Clear();
            mousePosition = default;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Only sets the flag the host loop checks; Unity closes the player.
        /// </summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        /// <summary>The texture last set; null is the system cursor.</summary>
        public static Texture2D current { get; internal set; }
        /// <summary>
        /// Hotspot and mode are ignored in this stub, and only the texture is kept.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }
}
