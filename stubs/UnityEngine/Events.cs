// Stand-in for UnityEngine.Events: UnityEvent and UnityEvent<T>. Listeners wired as in the
// Inspector (persistent calls, a method by name on an object) are serialized and copied by
// Instantiate; runtime listeners are not. Invoke calls the listeners present when it starts.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [System.Serializable]
    internal class PersistentCall
    {
        [SerializeField] internal MonoBehaviour target;
        [SerializeField] internal string method;
    }

    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void InvokePersistent()
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.target == null) continue;
                try { Runtime.Call(call.target, call.method); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke()
        {
            InvokePersistent();
            foreach (var call in calls.ToArray()) call();
        }
    }

    [System.Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);

        public void Invoke(T0 arg0)
        {
            // Persistent calls run with no argument here, so arg0 reaches only the runtime
            // listeners; in Unity a persistent call can also take the event's argument or a fixed
            // one set in the Inspector.
            InvokePersistent();
            foreach (var call in calls.ToArray()) call(arg0);
        }
    }
}
