// Stand-in for the Unity engine's player loop (not Unity's code): the loaded scene's objects, the
// script life cycle, messages, coroutines, invokes, instantiation and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Collider> colliders = new List<Collider>();
        internal static List<Camera> cameras = new List<Camera>();
        internal static List<Rigidbody> rigidbodies = new List<Rigidbody>();
        internal static bool building;
        internal static int frame;

        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Invoked> invokes = new List<Invoked>();
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        class Invoked
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        internal static void Clear()
        {
            // Objects are only marked destroyed, without the OnDisable or OnDestroy messages that
            // Unity sends when a scene unloads.
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            cameras.Clear();
            rigidbodies.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            Physics.Clear();
            frame = 0;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Added(Component c)
        {
            if (c.gameObject.asset) return;
            Track(c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && !building && c.gameObject.activeInHierarchy)
                Awake(b);
        }

        static void Track(Component c)
        {
            if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
            if (c is Collider) colliders.Add((Collider)c);
            if (c is Camera) cameras.Add((Camera)c);
            if (c is Rigidbody) rigidbodies.Add((Rigidbody)c);
        }

        /// <summary>Takes a built hierarchy out of the scene: it becomes an asset (a prefab).</summary>
        internal static void MakeAsset(GameObject root)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                GameObject go = t.gameObject;
                go.asset = true;
                objects.Remove(go);
                foreach (Component c in go.components)
                    Forget(c);
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length > 0))
                        found = m;
            methods[key] = found;
            return found;
        }

        /// <summary>Calls the method by name like Unity's messages: exceptions are logged, not thrown.</summary>
        internal static object Call(MonoBehaviour target, MethodInfo m, object value)
        {
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
                object result = m.Invoke(target, args);
                if (result is IEnumerator) StartCoroutine(target, (IEnumerator)result);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Engine.Error(e.InnerException);
            }
            return null;
        }

        internal static void Message(MonoBehaviour target, string name)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m != null) Call(target, m, null);
        }

        static void Awake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            b.update = Bind(b, "Update");
            b.lateUpdate = Bind(b, "LateUpdate");
            Message(b, "Awake");
            if (b.enabled) Message(b, "OnEnable");
        }

        static Action Bind(MonoBehaviour b, string name)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null || m.GetParameters().Length > 0) return null;
            return (Action)m.CreateDelegate(typeof(Action), b);
        }

        /// <summary>Awake for every active behaviour below root that has not had it, in hierarchy order.</summary>
        internal static void AwakeTree(GameObject root)
        {
            if (building || root.asset || !root.activeInHierarchy) return;
            foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>())
                if (!b.destroyed) Awake(b);
        }

        internal static void AwakeAll()
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.gameObject.activeInHierarchy) Awake(b);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            // Unity sends OnEnable each time an object becomes active and OnDisable when it goes
            // inactive; here activation only runs Awake for behaviours not yet awoken, and
            // deactivation only drops coroutines.
            if (active)
                AwakeTree(go);
            else
                coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            if (!go.activeInHierarchy) return;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                MethodInfo m = Method(b.GetType(), name);
                if (m == null) continue;
                received = true;
                Call(b, m, value);
            }
            if (!received)
                Engine.Error(new MissingMethodException("SendMessage " + name + " has no receiver on " + go.name + "!"));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Engine.Error(new InvalidOperationException("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"));
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.steppedFrame = frame;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.Error(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            // Any yielded value other than WaitForSeconds or a Coroutine resumes on the next frame
            // here, so Unity's other yield instructions, such as WaitForEndOfFrame or
            // WaitForFixedUpdate, are not honoured.
            c.waitingFor = c.routine.Current;
            WaitForSeconds wait = c.waitingFor as WaitForSeconds;
            if (wait != null) c.until = Time.time + wait.seconds;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || !coroutines.Contains(c) || c.steppedFrame == frame) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (c.waitingFor is WaitForSeconds && Time.time < c.until - 1e-4f) continue;
                if (c.waitingFor is Coroutine && !((Coroutine)c.waitingFor).done) continue;
                Step(c);
            }
        }

        internal static void Invoke(MonoBehaviour target, string method, float time)
        {
            invokes.Add(new Invoked { target = target, method = method, due = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour target) { invokes.RemoveAll(i => i.target == target); }

        static void RunInvokes()
        {
            List<Invoked> due = invokes.FindAll(i => i.due <= Time.time + 1e-4f);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Invoked i in due)
            {
                if (!invokes.Remove(i) || !i.target) continue;
                MethodInfo m = Method(i.target.GetType(), i.method);
                if (m == null)
                    Engine.Error(new MissingMethodException("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called."));
                else
                    Call(i.target, m, null);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            // No OnDisable or OnDestroy message is sent here, unlike Unity when it destroys an
            // object or component.
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                Forget(c);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
                DestroyNow(child.gameObject);
            if (go.transform.parentTransform != null)
                go.transform.parentTransform.children.Remove(go.transform);
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                Forget(c);
            }
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour)
            {
                behaviours.Remove((MonoBehaviour)c);
                coroutines.RemoveAll(r => r.owner == c);
                invokes.RemoveAll(i => i.target == c);
            }
            if (c is Collider) colliders.Remove((Collider)c);
            if (c is Camera) cameras.Remove((Camera)c);
            if (c is Rigidbody) rigidbodies.Remove((Rigidbody)c);
        }

        static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> now = doomed.FindAll(d => d.Value <= Time.time + 1e-4f);
            doomed.RemoveAll(d => d.Value <= Time.time + 1e-4f);
            foreach (KeyValuePair<Object, float> d in now)
                DestroyNow(d.Key);
        }

        /// <summary>One frame: answers, Start, Update, coroutines and invokes, LateUpdate, physics, destruction.</summary>
        internal static void Frame()
        {
            Engine.RunLater();
            StartPending();
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!Live(b)) continue;
                if (!b.started) Begin(b);
                if (b.update != null && Live(b)) Run(b.update);
            }
            RunCoroutines();
            RunInvokes();
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.lateUpdate != null && b.started && Live(b)) Run(b.lateUpdate);
            // Physics and trigger messages run after LateUpdate, once a frame with the 1/60 step,
            // while Unity steps physics in fixed steps before Update.
            Physics.Step();
            RunDestroys();
            frame++;
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }

        static void StartPending()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (!b.started && Live(b)) { Begin(b); any = true; }
            }
        }

        static void Begin(MonoBehaviour b)
        {
            b.started = true;
            Message(b, "Start");
        }

        static void Run(Action a)
        {
            try { a(); }
            catch (Exception e) { Engine.Error(e); }
        }

        internal static Object Instantiate(Object original)
        {
            GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, null, map);
            copy.name = source.name + "(Clone)";
            // The copy has no parent: a child's copy keeps the child's place in the world.
            if (source.transform.parentTransform != null)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                    Track((Component)pair.Value);
                }
            }
            AwakeTree(copy);
            return map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.eulerHint = source.transform.eulerHint;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component clone = (Component)Activator.CreateInstance(c.GetType());
                clone.gameObject = go;
                go.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                if (!child.destroyed) Copy(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>
        /// Copies what Unity serializes: the public fields of the game's scripts and the state of the
        /// engine's own components; references inside the copied hierarchy point at the copies.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null) return map.ContainsKey(o) ? map[o] : o;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Other objects are shared, not copied: Unity serializes a field that holds a
            // serializable class by value, so its clone gets its own instance, whereas here both
            // copies point at the same one.
            return value;
        }
    }
}
