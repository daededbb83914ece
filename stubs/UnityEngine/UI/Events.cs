// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): listeners and the Inspector's persistent calls run for real.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>A call set in the Inspector: a method named on an object, with an optional fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        /// <summary>
        /// Any object can serve as the fixed argument in this stub, unlike Unity, whose persistent
        /// calls keep only an Object, int, float, string or bool.
        /// </summary>
        public object argument;

        internal void Invoke(object[] args)
        {
            if (target == null) return;
            var callArgs = argument != null ? new[] { argument } : args;
            var m = Find(callArgs) ?? Find(new object[0]);
            if (m == null) { Debug.LogError("Persistent call: no method " + methodName + " on " + target.name); return; }
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : callArgs); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        MethodInfo Find(object[] args)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName) continue;
                    var ps = m.GetParameters();
                    if (ps.Length != args.Length) continue;
                    var ok = true;
                    for (int i = 0; i < ps.Length; i++)
                        if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) ok = false;
                    if (ok) return m;
                }
            return null;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> runtimeCalls = new List<Delegate>();

        List<Delegate> Calls => runtimeCalls ?? (runtimeCalls = new List<Delegate>());

        /// <summary>Stand-in only: what the Inspector wires (scenes/ set these); Instantiate copies them, as Unity does.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        protected void AddCall(Delegate d) { if (d != null) Calls.Add(d); }
        protected void RemoveCall(Delegate d) => Calls.RemoveAll(x => x.Equals(d));

        /// <summary>Runs the persistent calls, then hands back the runtime listeners (as they were) for a typed call.</summary>
        protected T[] Prepare<T>(params object[] args) where T : Delegate
        {
            var runtime = Calls.ConvertAll(d => (T)d).ToArray();
            foreach (var c in persistentCalls.ToArray()) c.Invoke(args);
            return runtime;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() { foreach (var a in Prepare<UnityAction>()) a(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) { foreach (var a in Prepare<UnityAction<T0>>(arg0)) a(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (var a in Prepare<UnityAction<T0, T1>>(arg0, arg1)) a(arg0, arg1); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var a in Prepare<UnityAction<T0, T1, T2>>(arg0, arg1, arg2)) a(arg0, arg1, arg2); }
    }
}
