// Stand-in for the Unity player's loop: it keeps the live objects, sends the script messages in
// Unity's order (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy), runs
// coroutines and Invoke, copies objects for Instantiate, and destroys at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    internal static class Runtime
    {
        internal sealed class Invocation
        {
            internal readonly MonoBehaviour target;
            internal readonly string method;
            internal readonly float time;
            internal Invocation(MonoBehaviour target, string method, float time) { this.target = target; this.method = method; this.time = time; }
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Skip = new object();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static int building, frame;
        internal static float fixedAccumulator;

        // ---- components and activation ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectField = go;
            if (c is UI.Graphic && !(go.transform is RectTransform)) ToRectTransform(go);
            FillSerialized(c);
            go.components.Add(c);
            if (c is MonoBehaviour mb && !go.isAsset)
            {
                behaviours.Add(mb);
                if (building > 0) pendingAwake.Add(mb);
                else if (go.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        /// <summary>As in Unity, a UI graphic turns the object's Transform into a RectTransform in place.</summary>
        static void ToRectTransform(GameObject go)
        {
            var old = go.transform;
            var rt = new RectTransform { gameObjectField = go, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
            rt.parentField = old.parentField;
            if (old.parentField != null) old.parentField.children[old.parentField.children.IndexOf(old)] = rt;
            foreach (var child in old.children) { child.parentField = rt; rt.children.Add(child); }
            go.components[0] = rt;
            old.destroyed = true;
        }

        /// <summary>Unity's serializer gives a new component empty lists, arrays, events and serializable classes.</summary>
        static void FillSerialized(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(c) != null || t.IsValueType) continue;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t) ||
                         (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null))
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        /// <summary>Removes by reference: Unity's equality makes every destroyed object equal.</summary>
        internal static void Drop<T>(List<T> list, T item) where T : class => list.RemoveAll(x => ReferenceEquals(x, item));

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Members))
                    if (!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized &&
                        (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void EndBuilding()
        {
            if (--building > 0) return;
            var list = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (var mb in list)
                if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void ActivationChanged(GameObject root, bool nowActive)
        {
            var list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
                foreach (var child in list[i].transform.children)
                    if (child.gameObject.activeSelf) list.Add(child.gameObject);
            foreach (var go in list)
            {
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (go.activeInHierarchy != nowActive) break;
                    if (nowActive)
                    {
                        if (!mb.awoken) { if (building == 0) Wake(mb); }
                        else if (mb.enabled) Send(mb, "OnEnable");
                    }
                    else
                    {
                        if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                        StopCoroutines(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.awoken && mb.gameObject.activeInHierarchy) Send(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        // ---- messages ----

        static MethodInfo Find(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(Members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return methods[(type, name, args)] = found;
        }

        /// <summary>Calls a script message by name at any access level; an exception is logged, as Unity does.</summary>
        internal static bool Send(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Find(mb.GetType(), name, args.Length) ?? (args.Length > 0 ? Find(mb.GetType(), name, 0) : null);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static object Call(MonoBehaviour mb, string name) => Find(mb.GetType(), name, 0)?.Invoke(mb, null);

        internal static void SendMessage(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    received |= value == null ? Send(mb, name) : Send(mb, name, value);
            if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void SendToAll(string name, params object[] args)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed) Send(mb, name, args);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(mb, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var co in coroutines)
                if (co.owner == (object)mb) co.done = true;
            coroutines.RemoveAll(co => co.done);
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = top.Current;
                co.waitFrame = frame;
                co.until = co.wait is WaitForSeconds w ? Time.time + w.seconds : 0;
                return;
            }
        }

        static bool Ready(Coroutine co) => co.wait switch
        {
            WaitForEndOfFrame _ => false,
            WaitForSeconds _ => frame > co.waitFrame && Time.time >= co.until,
            Coroutine other => other.done,
            AsyncOperation op => op.isDone,
            _ => frame > co.waitFrame,
        };

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (endOfFrame ? co.wait is WaitForEndOfFrame : Ready(co)) Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopySerialized(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            building++;
            try
            {
                var clone = CloneObject(source, map, null);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c) CopySerialized(c, (Component)pair.Value, map);
                clone.name = source.name + "(Clone)";
                if (position.HasValue) { clone.transform.position = position.Value; clone.transform.rotation = rotation.Value; }
                if (parent != null) clone.transform.SetParent(parent, false);
                return (Object)map[original];
            }
            finally { EndBuilding(); }
        }

        static GameObject CloneObject(GameObject source, Dictionary<object, object> map, Transform parent)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            {
                m_IsActive = source.m_IsActive, m_Tag = source.m_Tag, m_Layer = source.m_Layer,
            };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectField = go;
                go.components.Add(copy);
                map[c] = copy;
                if (copy is MonoBehaviour mb) { behaviours.Add(mb); pendingAwake.Add(mb); }
            }
            if (parent != null) { go.transform.parentField = parent; parent.children.Add(go.transform); }
            foreach (var child in source.transform.children) CloneObject(child.gameObject, map, go.transform);
            return go;
        }

        static void CopySerialized(object source, object target, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                var value = CopyValue(f.GetValue(source), map);
                if (value != Skip) f.SetValue(target, value);
            }
        }

        /// <summary>A deep copy of what Unity serializes; references into the copied hierarchy point at the copies.</summary>
        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string) return value;
            if (value is Object uo) return map.TryGetValue(uo, out var mapped) ? mapped : uo;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            if (value is Array array && type.GetArrayRank() == 1)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (IsList(type))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) && !(value is Events.UnityEventBase)) return type.IsValueType ? value : Skip;
            var result = type.IsValueType ? value : type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopySerialized(value, result, map);
            return result;
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!(obj is null)) destroyQueue.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // A Transform falls to the last branch and is only flagged destroyed while it stays on
            // its object. Unity instead logs an error and leaves the Transform in place.
            if (obj is GameObject go) DestroyHierarchy(go);
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyHierarchy(GameObject root)
        {
            var all = root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
            var live = all.SelectMany(g => g.components.OfType<MonoBehaviour>().Where(mb => mb.awoken && !mb.destroyed)).ToArray();
            foreach (var mb in live)
                if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
            foreach (var mb in live) Send(mb, "OnDestroy");
            if (root.transform.parentField != null) Drop(root.transform.parentField.children, root.transform);
            root.transform.parentField = null;
            foreach (var g in all)
            {
                foreach (var c in g.components.ToArray()) Forget(c);
                g.destroyed = true;
                Drop(objects, g);
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (!(c is Transform)) Drop(c.gameObject.components, c);
            if (c is MonoBehaviour mb) { Drop(behaviours, mb); StopCoroutines(mb); }
        }

        // ---- the frame ----

        internal static void Frame(float dt)
        {
            frame++;
            Time.realtimeSinceStartup += dt;
            float scaled = dt * Time.timeScale;
            fixedAccumulator += scaled;
            // Nothing caps how many fixed steps one long frame runs here, whereas Unity limits a
            // frame's catch-up with Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var mb in behaviours.ToArray())
                    if (mb.started && Live(mb)) Send(mb, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = scaled;
            Time.time += scaled;
            // Start runs only after this frame's fixed steps, and FixedUpdate above needs started,
            // so a new script misses FixedUpdate in its first frame. Unity calls Start before the
            // first FixedUpdate.
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && Live(mb)) { mb.started = true; Send(mb, "Start"); }
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Send(mb, "Update");
            // No LateUpdate message is sent anywhere in the frame, unlike Unity, which calls it
            // after Update and the coroutines that resume on the next frame.
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(inv);
                if (!inv.target.destroyed)
                {
                    try { Call(inv.target, inv.method); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
            }
            RunCoroutines(false);
            DG.Tweening.DOTween.Update(scaled);
            AudioSource.Advance(dt);
            SceneManagement.SceneManager.Advance();
            RunCoroutines(true);
            var due = destroyQueue.Where(e => e.time <= Time.time).ToArray();
            destroyQueue.RemoveAll(e => e.time <= Time.time);
            foreach (var entry in due) DestroyNow(entry.obj);
            Input.EndFrame();
        }

        static bool Live(MonoBehaviour mb) => mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy;

        /// <summary>Drops every object but assets, as a new scene does; DontDestroyOnLoad ones stay unless all is asked.</summary>
        internal static void Clear(bool all)
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parentField == null && (all || !go.dontDestroy)) DestroyHierarchy(go);
        }
    }
}
