// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners and the inspector's entries,
// which UnityEditor.Events.UnityEventTools adds and Instantiate copies onto the copied objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // The inspector's entries: an object's method with its argument
        internal readonly List<(Object target, MethodInfo method, object argument)> persistent = new List<(Object, MethodInfo, object)>();

        protected void InvokePersistent()
        {
            foreach (var call in persistent.ToArray())
            {
                if (call.target != null) call.method.Invoke(call.target, new[] { call.argument });
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent();
            foreach (UnityAction<T0, T1> call in listeners.ToArray()) call(arg0, arg1);
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    // The editor's way to add an inspector entry, used by the play host's scene code
    public static class UnityEventTools
    {
        /// <summary>
        /// Here runtime code can add inspector entries, whereas in Unity UnityEventTools lives in
        /// the UnityEditor assembly and is only there for editor code.
        /// </summary>
        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument) =>
            unityEvent.persistent.Add(((UnityEngine.Object)call.Target, call.Method, argument));
    }
}
