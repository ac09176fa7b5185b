// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Transform, RectTransform, Behaviour, MonoBehaviour and the inspector attributes). Written from
// the project's calls; it keeps the Unity behaviour the project relies on: lifecycle calls,
// destroyed objects comparing equal to null, component searches and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Object
    {
        internal bool destroyed;
        string m_Name = string.Empty;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public int GetInstanceID() { return RuntimeHelpers.GetHashCode(this); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return base.Equals(other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Gives the bare name, while Unity's ToString adds the type in parentheses after it.
        /// </summary>
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Instantiate(original, parent);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                T found = go.components.OfType<T>().FirstOrDefault();
                if (found != null) return found;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly RectTransform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            Engine.AddRoot(this);
            foreach (Type type in components) AddComponent(type);
        }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            activeSelf = active;
            // Every object here gets a RectTransform, where Unity gives a plain GameObject a
            // Transform and only UI objects a RectTransform; AddComponent hands back this one when
            // asked for either type.
            m_Transform = new RectTransform();
            m_Transform.gameObject = this;
            components.Add(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelf) return false;
                Transform parent = m_Transform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (activeInHierarchy && !wasActive) Engine.Wake(this);
            else if (wasActive && !activeInHierarchy) Engine.Sleep(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (!c.destroyed && c is T t) return t;
            return default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return m_Transform;
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(c => required.m_Type0.IsInstanceOfType(c))) AddComponent(required.m_Type0);
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) Engine.Wake(component);
            return component;
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components) if (!c.destroyed && c is T t) found.Add(t);
            foreach (Transform child in go.transform) Collect(child.gameObject, found);
        }

        public T[] GetComponentsInParent<T>()
        {
            List<T> found = new List<T>();
            // Inactive objects on the way up are searched too, unlike Unity, whose
            // GetComponentsInParent and GetComponentInParent without includeInactive skip inactive
            // GameObjects.
            for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.parent)
            {
                foreach (Component c in t.gameObject.components) if (!c.destroyed && c is T typed) found.Add(typed);
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return gameObject.GetComponentsInParent<T>(); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_Parent;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            // World position here is the sum of the local positions up the chain; unlike Unity,
            // neither the parents' rotation nor their scale is applied, and SetParent keeps only
            // this sum, not rotation or scale.
            get { return ReferenceEquals(m_Parent, null) ? localPosition : m_Parent.position + localPosition; }
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            Engine.Detach(this);
            Attach(newParent);
            if (worldPositionStays) localPosition = world - (ReferenceEquals(newParent, null) ? Vector3.zero : newParent.position);
            bool isActive = gameObject.activeInHierarchy;
            if (isActive && !wasActive) Engine.Wake(gameObject);
            else if (wasActive && !isActive) Engine.Sleep(gameObject);
        }

        /// <summary>Sets the parent without any waking, for clones and removed objects.</summary>
        internal void Attach(Transform newParent, bool register = true)
        {
            m_Parent = newParent;
            if (!register) return;
            if (ReferenceEquals(newParent, null)) Engine.AddRoot(gameObject);
            else newParent.children.Add(this);
        }

        List<Transform> Siblings() { return ReferenceEquals(m_Parent, null) ? Engine.Roots : m_Parent.children; }

        public int GetSiblingIndex() { return Siblings().IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings();
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    /// <summary>Every GameObject's transform. rect is sizeDelta around a centred pivot.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

        /// <summary>
        /// Corners come from position and sizeDelta around a centred point, with no pivot, anchors,
        /// rotation or scale, unlike Unity, which applies all of them; the order, bottom-left,
        /// top-left, top-right, bottom-right, is Unity's.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Vector3 p = position;
            float w = sizeDelta.x / 2, h = sizeDelta.y / 2;
            fourCornersArray[0] = new Vector3(p.x - w, p.y - h, p.z);
            fourCornersArray[1] = new Vector3(p.x - w, p.y + h, p.z);
            fourCornersArray[2] = new Vector3(p.x + w, p.y + h, p.z);
            fourCornersArray[3] = new Vector3(p.x + w, p.y - h, p.z);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool awoken;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                // Only turning on calls a method here; setting enabled to false calls no
                // OnDisable, whereas Unity calls OnDisable on an active, awoken behaviour.
                if (value && awoken && gameObject.activeInHierarchy) Engine.Call(this, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int yieldFrame;
        internal bool atEndOfFrame;
        internal bool done;
    }

    public sealed class WaitForEndOfFrame { }
}
