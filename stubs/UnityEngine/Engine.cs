// Stand-in for the Unity player loop (the host's part of the engine): the scene's objects, the
// frame (Start, FixedUpdate, Update, coroutines, Invoke, end of frame, deferred Destroy, scene
// loads), Instantiate with references remapped into the clone, and build-index scenes.
// An exception in a callback or coroutine step is logged and the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> Roots = new List<Transform>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Action> later = new List<Action>();
        static readonly List<Tuple<float, MonoBehaviour, string>> invokes = new List<Tuple<float, MonoBehaviour, string>>();
        static readonly List<Action> scenes = new List<Action>();
        static int sceneToLoad = -1;

        public static int FrameCount { get; private set; }
        public static int SceneCount { get { return scenes.Count; } }
        public static int ActiveScene { get; private set; }

        /// <summary>Registers a scene builder under the next build index.</summary>
        public static int AddScene(Action build) { scenes.Add(build); return scenes.Count - 1; }

        /// <summary>Destroys every object and builds scene index at once.</summary>
        public static void Load(int index)
        {
            foreach (Transform root in Roots.ToList()) Remove(root.gameObject);
            Roots.Clear();
            ActiveScene = index;
            scenes[index]();
        }

        internal static void RequestLoad(int index) { sceneToLoad = index; }

        /// <summary>Runs action at the start of the next frame (a store or a server answering).</summary>
        public static void Later(Action action) { later.Add(action); }

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (Transform root in Roots.ToList())
                foreach (GameObject go in Subtree(root.gameObject)) yield return go;
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
        }

        internal static void AddRoot(GameObject go) { if (!Roots.Contains(go.transform)) Roots.Add(go.transform); }

        internal static void Detach(Transform t)
        {
            if (ReferenceEquals(t.parent, null)) Roots.Remove(t);
            else t.parent.children.Remove(t);
        }

        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// <summary>Calls the parameterless method of that name that target's class declares, if any.</summary>
        public static void Call(object target, string method)
        {
            Tuple<Type, string> key = Tuple.Create(target.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type type = target.GetType(); m == null && type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                    m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Wake(GameObject go)
        {
            foreach (GameObject g in Subtree(go).ToList())
                foreach (Component c in g.components.ToList()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Call(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Sleep(GameObject go)
        {
            // Deactivating only stops coroutines here, and OnDisable is not called, though Unity
            // calls it for each enabled behaviour that goes inactive.
            foreach (GameObject g in Subtree(go))
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>()) StopCoroutines(m);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) c.done = true;
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
            }
            c.yieldFrame = FrameCount;
            // Only WaitForEndOfFrame is told apart. Anything else yielded, WaitForSeconds or a
            // nested coroutine included, resumes on the next frame, where Unity waits for that
            // time or for that coroutine to finish.
            c.atEndOfFrame = !c.done && c.routine.Current is WaitForEndOfFrame;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(Tuple.Create(Time.time + delay, owner, method));
        }

        static bool Runs(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            FrameCount++;
            Time.time += Time.deltaTime;

            List<Action> answers = later.ToList();
            later.Clear();
            foreach (Action action in answers) Guard(action);

            foreach (MonoBehaviour m in behaviours.OfType<MonoBehaviour>().ToList())
            {
                if (m.started || !Runs(m)) continue;
                m.started = true;
                Call(m, "Start");
            }
            // FixedUpdate runs exactly once per frame here, just before Update, where Unity runs
            // it zero or more times per frame to keep a fixed time step.
            foreach (string callback in new[] { "FixedUpdate", "Update" })
                foreach (MonoBehaviour m in behaviours.OfType<MonoBehaviour>().ToList())
                    if (m.started && Runs(m)) Call(m, callback);

            foreach (var due in invokes.Where(i => i.Item1 <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (due.Item2) Call(due.Item2, due.Item3);
            }

            Resume(c => !c.atEndOfFrame && c.yieldFrame < FrameCount);
            Resume(c => c.atEndOfFrame);

            foreach (Object o in toDestroy.ToList()) Remove(o);
            toDestroy.Clear();
            behaviours.RemoveAll(b => b.destroyed);

            if (sceneToLoad >= 0)
            {
                int index = sceneToLoad;
                sceneToLoad = -1;
                Load(index);
            }
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            coroutines.RemoveAll(c => c.done);
            foreach (Coroutine c in coroutines.Where(due).ToList())
            {
                if (!c.done) Step(c);
            }
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !toDestroy.Contains(obj)) toDestroy.Add(obj);
        }

        static void Remove(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                c.gameObject.components.Remove(c);
                Kill(c);
                return;
            }
            Detach(go.transform);
            go.transform.Attach(null, false);
            foreach (GameObject g in Subtree(go).ToList())
            {
                foreach (Component c in g.components) Kill(c);
                g.destroyed = true;
            }
        }

        static void Kill(Component c)
        {
            // Destroying only marks the component and stops its coroutines, and OnDisable and
            // OnDestroy are not called, unlike Unity.
            c.destroyed = true;
            if (c is MonoBehaviour m) StopCoroutines(m);
        }

        /// <summary>
        /// Clones the whole hierarchy of original with its components' serialized fields (public
        /// or [SerializeField]); references to objects inside the original point at the clone's
        /// copies. The clone wakes if its new parent is active.
        /// </summary>
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Clone(source, map, source.name + "(Clone)");
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            clone.transform.Attach(parent);
            if (clone.activeInHierarchy) Wake(clone);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map, string name)
        {
            GameObject clone = new GameObject(name, source.activeSelf);
            map[source] = clone;
            RectTransform from = (RectTransform)source.transform, to = (RectTransform)clone.transform;
            map[from] = to;
            // Only position, scale, rotation and sizeDelta are copied from the source's transform,
            // where Unity copies the whole transform into the clone.
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.rotation = from.rotation;
            to.sizeDelta = from.sizeDelta;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, map, child.gameObject.name).transform.Attach(to);
            }
            return clone;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly)
                        yield return f;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return o != null && map.ContainsKey(o) ? map[o] : value;
            if (value is Events.UnityEventBase e) return e.Clone(target => target != null && map.ContainsKey(target) ? map[target] : target);
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Values that are neither Objects, events nor generic lists come back as the same
            // instance. So an array or a serializable class object is shared by the original and
            // the clone, where Unity gives the clone its own copy.
            return value;
        }
    }
}
