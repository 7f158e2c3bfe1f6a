// Stand-in for the Unity engine: the host part that loads scenes, runs the frames, the scripts'
// callbacks and coroutines, and takes the pointer and keys from the host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal int yieldFrame;
        internal double resumeAt;
        internal bool done;
    }

    public static class Engine
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string sceneToLoad;
        static int building;
        internal static string activeScene;
        internal static int frame;
        internal static double time;

        public static IReadOnlyList<Transform> Roots => roots;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Starts the game afresh: every object goes, kept ones too, and the scene is built.</summary>
        public static void LoadFirstScene(string name)
        {
            foreach (Transform root in roots.ToArray()) DestroyNow(root.gameObject);
            coroutines.Clear();
            toDestroy.Clear();
            sceneToLoad = null;
            frame = 0;
            time = 0;
            Input.Reset();
            Build(name);
        }

        internal static void LoadScene(string name) => sceneToLoad = name;

        static void Build(string name)
        {
            activeScene = name;
            building++;
            try { scenes[name](); }
            finally { building--; }
            foreach (Transform root in roots.ToArray()) Refresh(root.gameObject);
        }

        /// <summary>One frame: Start, Update, coroutines, then destroys and scene loads.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            time += deltaTime;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (Live(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    // Start is invoked and its return value dropped, so a Start written as an
                    // IEnumerator never runs its body here, while Unity runs such a Start as a
                    // coroutine.
                    Call(behaviour, "Start");
                }
            }
            // Only Start and Update are sent each frame; this stub never calls FixedUpdate or
            // LateUpdate, which Unity calls every frame.
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (Live(behaviour) && behaviour.started) Call(behaviour, "Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done) continue;
                if (!Live(coroutine.owner.gameObject)) coroutine.done = true;
                else if (Ready(coroutine)) Advance(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Object obj in toDestroy.ToArray()) DestroyNow(obj);
            toDestroy.Clear();
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                foreach (Transform root in roots.ToArray())
                    if (!root.gameObject.kept) DestroyNow(root.gameObject);
                Build(name);
            }
            Input.EndFrame();
        }

        public static void SetPointer(Vector2 position) => Input.pointer = position;
        public static void SetButton(bool down) => Input.SetButton(down);
        public static void SetKey(KeyCode key, bool held) => Input.SetKey(key, held);

        /// <summary>Prints an exception from a script as Unity's console does; the game goes on.</summary>
        public static void LogException(Exception e)
        {
            string at = e.StackTrace?.Split('\n').Select(line => line.Trim()).FirstOrDefault(line => !line.StartsWith("at System."));
            Console.WriteLine(e.GetType().Name + ": " + e.Message + (at == null ? "" : "\n  " + at));
        }

        static bool Live(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        static bool Live(GameObject go) => !go.destroyed && go.activeInHierarchy;

        static void Call(MonoBehaviour behaviour, string method)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                methods[(type, method)] = info;
            }
            if (info == null) return;
            try { info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { LogException(e); }
        }

        /// <summary>
        /// Runs Awake, OnEnable and OnDisable for the behaviours under go whose activity changed, and
        /// stops the coroutines of those that became inactive.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            if (building > 0 || go.destroyed) return;
            foreach (Component component in go.components.ToArray())
            {
                if (!(component is MonoBehaviour behaviour) || behaviour.destroyed) continue;
                if (go.activeInHierarchy && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
                if (go.activeInHierarchy && behaviour.enabled && !behaviour.onEnabled)
                {
                    behaviour.onEnabled = true;
                    Call(behaviour, "OnEnable");
                }
                else if (!go.activeInHierarchy)
                {
                    StopCoroutines(behaviour);
                    if (!behaviour.onEnabled) continue;
                    behaviour.onEnabled = false;
                    Call(behaviour, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        static void StopCoroutines(MonoBehaviour behaviour)
        {
            foreach (Coroutine coroutine in coroutines)
                if (coroutine.owner == behaviour) coroutine.done = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { routine = routine, owner = owner };
            if (!Live(owner.gameObject))
            {
                Console.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                coroutine.done = true;
                return coroutine;
            }
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void Advance(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                coroutine.done = true;
                return;
            }
            coroutine.wait = coroutine.routine.Current;
            coroutine.yieldFrame = frame;
            if (coroutine.wait is WaitForSeconds wait) coroutine.resumeAt = time + wait.seconds;
        }

        static bool Ready(Coroutine coroutine)
        {
            if (frame <= coroutine.yieldFrame) return false;
            switch (coroutine.wait)
            {
                case WaitForSeconds _: return time >= coroutine.resumeAt - 1e-4;
                case WWW www: return www.isDone;
                // Any other yielded value, a Coroutine or a nested IEnumerator included, resumes
                // on the next frame here, while Unity waits for a yielded coroutine to finish
                // first.
                default: return true;
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        /// <summary>
        /// Destruction here only flags and unlinks objects and stops their coroutines; unlike
        /// Unity, no OnDisable or OnDestroy is called on the behaviours that go.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                go.destroyed = true;
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component component in go.components.ToArray())
                    if (!(component is Transform)) DestroyNow(component);
                go.transform.destroyed = true;
                go.transform.Siblings.Remove(go.transform);
            }
            else if (obj is Transform transform) DestroyNow(transform.gameObject);
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour behaviour)
                {
                    behaviours.Remove(behaviour);
                    StopCoroutines(behaviour);
                }
            }
        }

        /// <summary>Pre-order walk of the hierarchy, roots in order, children in sibling order.</summary>
        public static IEnumerable<GameObject> All()
        {
            Stack<Transform> stack = new Stack<Transform>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                Transform transform = stack.Pop();
                yield return transform.gameObject;
                for (int i = transform.children.Count - 1; i >= 0; i--) stack.Push(transform.children[i]);
            }
        }

        internal static GameObject Find(string name) => All().FirstOrDefault(go => go.activeInHierarchy && go.name == name);

        internal static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in All().ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T self) return self;
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Copies the object, its components' fields and its children under parent. References to
        /// parts of the copied object point at their copies, as in Unity.
        /// </summary>
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            building++;
            GameObject copy;
            try
            {
                copy = Clone(source, parent, copies);
                foreach (KeyValuePair<Object, Object> pair in copies)
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, copies);
            }
            finally { building--; }
            Refresh(copy);
            return (T)copies[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.active = source.active;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                if (component is Transform) continue;
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(made);
                copies[component] = made;
            }
            foreach (Transform child in source.transform.children) Clone(child.gameObject, copy.transform, copies);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            // Every instance field is copied, private and non-serialized ones too, whereas Unity's
            // Instantiate copies only serialized fields and leaves the others as a fresh instance
            // has them.
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    if (value is Object obj && copies.TryGetValue(obj, out Object mapped)) value = mapped;
                    field.SetValue(to, value);
                }
            }
        }
    }
}
