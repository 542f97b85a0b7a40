// Part of the plain stand-in for the Unity engine (see README): the player loop. It does the
// engine's part for the scripts (waking objects, frames, coroutines, invokes, destroy, scene loads,
// instantiate) and is what the host drives: it registers scenes and prefabs, runs frames and
// delivers keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static bool loading;
        internal static bool buildingAsset;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();

        /// <summary>Set by Application.Quit: the host ends.</summary>
        public static bool quit;

        /// <summary>Every error and exception logged, for a host or test to read.</summary>
        public static readonly List<string> errors = new List<string>();

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        /// <summary>Live objects of the loaded scenes, in creation order.</summary>
        public static GameObject[] sceneObjects
        {
            get { return objects.FindAll(o => !o.destroyed && !o.isAsset).ToArray(); }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            prefabBuilders[path] = build;
        }

        /// <summary>Builds a registered scene now, its objects waking once all are built.</summary>
        public static void LoadScene(string name)
        {
            int first = objects.Count;
            loading = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
            {
                if (ReferenceEquals(go.transform.parent, null) && go.activeInHierarchy) Activate(go);
            }
        }

        internal static bool HasScene(string name)
        {
            return scenes.ContainsKey(name);
        }

        internal static GameObject LoadPrefab(string path)
        {
            Func<GameObject> build;
            if (!prefabBuilders.TryGetValue(path, out build)) return null;
            Object cached;
            if (assets.TryGetValue(path, out cached) && cached != null) return (GameObject)cached;
            buildingAsset = true;
            try
            {
                GameObject prefab = build();
                assets[path] = prefab;
                return prefab;
            }
            finally
            {
                buildingAsset = false;
            }
        }

        /// <summary>A key released in the next frame.</summary>
        public static void KeyUp(KeyCode key)
        {
            Input.keysUp.Add(key);
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Frame(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            foreach (AsyncOperation op in loads.ToArray())
            {
                op.Step();
                if (op.isDone) loads.Remove(op);
            }
            foreach (Behaviour b in Eligible(false))
            {
                if (!b.started && b.enabled && b.go.activeInHierarchy && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start", null, false);
                }
            }
            // FixedUpdate runs exactly once per frame here, whatever dt is, while Unity runs it on
            // a fixed timestep, zero or more times per frame.
            Run("FixedUpdate");
            Run("Update");
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.at <= Time.time && invokes.Remove(i) && !i.owner.destroyed) Call(i.owner, i.method, null, false);
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.frame >= Time.frameCount) continue;
                if (c.waitFor != null && !c.waitFor.done) continue;
                if (c.resumeAt > Time.time) continue;
                Step(c);
            }
            Run("LateUpdate");
            AudioSource.Tick();
            Input.keysUp.Clear();
            foreach (KeyValuePair<Object, float> d in toDestroy.ToArray())
            {
                if (d.Value <= Time.time)
                {
                    toDestroy.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(o => o.destroyed);
        }

        /// <summary>Destroys everything and starts again from time zero (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (ReferenceEquals(go.transform.parent, null)) DestroyNow(go);
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            invokes.Clear();
            loads.Clear();
            scenes.Clear();
            prefabBuilders.Clear();
            foreach (Object a in assets.Values) a.destroyed = true;
            assets.Clear();
            errors.Clear();
            quit = false;
            Time.time = 0;
            Time.frameCount = 0;
            Input.keysUp.Clear();
            PlayerPrefs.Reload();
        }

        static List<Behaviour> Eligible(bool mustHaveStarted)
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (Component c in components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b is MonoBehaviour && !b.destroyed && b.awoken && b.enabled && (!mustHaveStarted || b.started) && b.go.activeInHierarchy)
                {
                    list.Add(b);
                }
            }
            return list;
        }

        static void Run(string method)
        {
            foreach (Behaviour b in Eligible(true))
            {
                if (!b.destroyed && b.enabled && b.go.activeInHierarchy) Call(b, method, null, false);
            }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Attached(Component c)
        {
            components.Add(c);
        }

        static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (!t.go.activeSelf || t.go.destroyed) continue;
                list.Add(t.go);
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
            return list;
        }

        // Wakes and enables what has just become active in the hierarchy under root.
        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!go.activeInHierarchy) break;
                    Wake(c);
                }
            }
        }

        internal static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || c.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour) Call(b, "Awake", null, false);
            }
            if (b.enabled && !b.destroyed && b.go.activeInHierarchy) CallOnEnable(b);
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
            {
                foreach (Component c in go.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.awoken)
                    {
                        CallOnDisable(b);
                        StopCoroutines(b as MonoBehaviour);
                    }
                }
            }
        }

        internal static void CallOnEnable(Behaviour b)
        {
            if (b.enableCalled) return;
            b.enableCalled = true;
            if (b is MonoBehaviour) Call(b, "OnEnable", null, false);
        }

        internal static void CallOnDisable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            if (b is MonoBehaviour) Call(b, "OnDisable", null, false);
        }

        static MethodInfo[] Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (!methods.TryGetValue(key, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls the named method on the component, as the engine's messages do; false when it has none.</summary>
        internal static bool Call(Component c, string name, object value, bool hasValue)
        {
            MethodInfo[] found = Find(c.GetType(), name);
            if (found.Length == 0) return false;
            MethodInfo m = Array.Find(found, x => x.GetParameters().Length == (hasValue ? 1 : 0)) ?? found[0];
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            object result = null;
            try
            {
                result = m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            IEnumerator routine = result as IEnumerator;
            // Any message that returns an IEnumerator is started as a coroutine here, Update and
            // Awake included, so an Update written that way starts a new coroutine every frame;
            // Unity starts only messages such as Start that may be coroutines, and for Update it
            // logs an error instead.
            if (routine != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, routine);
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.resumeAt = -1;
            c.waitFor = null;
            while (c.stack.Count > 0)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    more = false;
                    c.stack.Clear();
                }
                if (!more)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator)
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                // A yielded value that is not an IEnumerator, a WaitForSeconds or a Coroutine only
                // holds the coroutine until the next frame, while Unity resumes WaitForEndOfFrame
                // later in the same frame.
                if (y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                if (y is Coroutine) c.waitFor = (Coroutine)y;
                c.frame = Time.frameCount;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            if (owner == null) return;
            foreach (Coroutine c in coroutines.FindAll(x => ReferenceEquals(x.owner, owner)))
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            Invocation i = new Invocation();
            i.owner = owner;
            i.method = method;
            i.at = Time.time + time;
            invokes.Add(i);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        internal static void ScheduleDestroy(Object obj, float at)
        {
            toDestroy.Add(new KeyValuePair<Object, float>(obj, at));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                List<GameObject> all = new List<GameObject>();
                Stack<Transform> stack = new Stack<Transform>();
                stack.Push(go.transform);
                while (stack.Count > 0)
                {
                    Transform t = stack.Pop();
                    all.Add(t.go);
                    foreach (Transform child in t.children) stack.Push(child);
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                }
                foreach (GameObject g in all) g.destroyed = true;
                if (!ReferenceEquals(go.transform._parent, null)) go.transform._parent.children.Remove(go.transform);
            }
            else if (comp != null)
            {
                // A Transform is not marked destroyed here, but it is still taken off its object's
                // component list, while Unity refuses to destroy a Transform and logs an error.
                if (!(comp is Transform)) DestroyComponent(comp);
                comp.go.components.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.awoken)
            {
                CallOnDisable(b);
                if (b is MonoBehaviour) Call(b, "OnDestroy", null, false);
            }
            c.destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb);
                CancelInvoke(mb, null);
            }
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject;
            if (source == null && original is Component) source = ((Component)original).gameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject clone;
            try
            {
                clone = CloneTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map) CopyFields(pair.Key, pair.Value, map);
            }
            finally
            {
                loading = wasLoading;
            }
            clone.name = source.name + "(Clone)";
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            if (!loading && clone.activeInHierarchy) Activate(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.isAsset = false;
            clone.layer = source.layer;
            clone.tag = source.tag;
            clone.activeSelfField = source.activeSelfField;
            if (parent != null) clone.transform.SetParent(parent, false);
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = clone;
                if (c is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)c).enabled;
                clone.components.Add(copy);
                components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                CloneTree(child.go, clone.transform, map);
            }
            return clone;
        }

        // Copies the fields the engine would serialize, pointing references inside the tree at the clones.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject || from is Transform) return;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields without SerializeField are copied too, as long as they are
                    // not readonly, NonSerialized or delegates, while Unity's Instantiate copies
                    // only the fields it serializes.
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if (o != null && map.TryGetValue(o, out mapped)) return mapped;
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            // Arrays of non-Object elements, lists and other class values come back as the same
            // instance, so the clone shares them with the original, while Unity's Instantiate
            // gives the clone its own copies.
            return value;
        }

        internal static void LoadAdditive(AsyncOperation op, string name)
        {
            op.sceneName = name;
            loads.Add(op);
        }
    }
}
