// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, ScriptableObject): names, the hierarchy, components,
// activation, Unity's null rule, Destroy and Instantiate. The engine's loop is in Runtime.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Models Unity objects as plain C# instances. Each GameObject registers in Runtime.objects and
    /// keeps its Transform first in its component list, and components reach their owner through
    /// gameObjectField. Activation, enabling, destroying and cloning are handed to Runtime, whose
    /// loop sends the engine's messages.
    /// </summary>
    public class Object
    {
        [SerializeField] internal string m_Name = "";
        internal bool destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }

        /// <summary>Unity's null rule: a destroyed object equals null and is false.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Runtime.ScheduleDestroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Runtime.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T self) return self;
                foreach (var c in go.components)
                    if (c is T t && !c.destroyed) return t;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Runtime.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Runtime.Clone(original, parent, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Runtime.Clone(original, null, position, rotation);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        [SerializeField] internal bool m_IsActive = true;
        [SerializeField] internal string m_Tag = "Untagged";
        [SerializeField] internal int m_Layer;
        internal bool isAsset, dontDestroy;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            this.components.Add(rect ? new RectTransform { gameObjectField = this } : new Transform { gameObjectField = this });
            Runtime.objects.Add(this);
            foreach (var type in components)
                if (type != typeof(RectTransform)) AddComponent(type);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get => m_Tag; set => m_Tag = value; }
        public int layer { get => m_Layer; set => m_Layer = value; }
        public bool activeSelf => m_IsActive;

        public bool activeInHierarchy =>
            !destroyed && !isAsset && m_IsActive && (transform.parentField == null || transform.parentField.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_IsActive == value) return;
            bool was = activeInHierarchy;
            m_IsActive = value;
            if (was != activeInHierarchy) Runtime.ActivationChanged(this, !was);
        }

        public bool CompareTag(string other) => tag == other;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Runtime.AddComponent(this, type);

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components)
                if (c is T found && !c.destroyed) list.Add(found);
            foreach (var child in t.children.ToArray()) Collect(child, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parentField)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        /// <summary>The first active object so named.</summary>
        public static GameObject Find(string name)
        {
            // A name containing '/' is matched whole against object names here, whereas Unity's
            // GameObject.Find walks such a name as a path through the hierarchy.
            foreach (var go in Runtime.objects.ToArray())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public void SendMessage(string methodName, object value = null) => Runtime.SendMessage(this, methodName, value);
    }

    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject => gameObjectField;
        public Transform transform => gameObjectField.transform;
        public override string name { get => gameObjectField.name; set => gameObjectField.name = value; }
        public string tag { get => gameObjectField.tag; set => gameObjectField.tag = value; }
        public T GetComponent<T>() => gameObjectField.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectField.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectField.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectField.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) Runtime.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Runtime.Call(this, methodName));
        public void StopAllCoroutines() => Runtime.StopCoroutines(this);
        public void Invoke(string methodName, float time) => Runtime.invokes.Add(new Runtime.Invocation(this, methodName, Time.time + time));
        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// This stub only constructs the instance, so neither Awake nor OnEnable is sent; Unity
        /// runs both on a new ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentField == null ? m_LocalScale : Vector3.Scale(parentField.lossyScale, m_LocalScale);

        public Vector3 position
        {
            get => parentField == null ? m_LocalPosition : parentField.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentField == null ? m_LocalRotation : parentField.rotation * m_LocalRotation;
            set => m_LocalRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Transform root => parentField == null ? this : parentField.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform parent { get => parentField; set => SetParent(value, true); }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var pos = position;
            var rot = rotation;
            var scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            if (parentField != null) Runtime.Drop(parentField.children, this);
            parentField = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            if (was != gameObject.activeInHierarchy) Runtime.ActivationChanged(gameObject, !was);
        }

        /// <summary>A direct child by name.</summary>
        public Transform Find(string n)
        {
            // Only direct children are matched, by exact name; Unity's Transform.Find also takes a
            // path such as a/b to reach deeper children.
            foreach (var child in children)
                if (child.name == n) return child;
            return null;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] internal Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        /// <summary>
        /// The rect here always assumes a centered pivot and anchors at a single point, so its size
        /// equals sizeDelta; in Unity it depends on pivot and anchors, and with stretched anchors
        /// it differs from sizeDelta.
        /// </summary>
        public Rect rect => new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y);
    }
}
