// Stand-in for UnityEngine.Events.UnityEvent: runtime listeners plus persistent calls (what the inspector would set: a
// target object, a method found by name at Invoke, an optional fixed argument), invoked persistent calls first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public object argument;

        internal void Invoke(object[] eventArgs)
        {
            if (target == null) return;
            var args = argument != null ? new[] { argument } : eventArgs;
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == method).ToList();
                var m = candidates.FirstOrDefault(c => Fits(c, args)) ?? (argument == null ? candidates.FirstOrDefault(c => c.GetParameters().Length == 0) : null);
                if (m == null) continue;
                var ps = m.GetParameters();
                var values = ps.Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], p.ParameterType)).ToArray();
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null);
                return;
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        static bool Fits(MethodInfo m, object[] args)
        {
            var ps = m.GetParameters();
            return ps.Length == args.Length && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType
                : p.ParameterType.IsInstanceOfType(args[i]) || args[i] is IConvertible && p.ParameterType.IsPrimitive).All(ok => ok);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> listeners = new List<Delegate>();

        // Host API: wire a call as the inspector would (see the team contract).
        public void AddPersistentListener(Object target, string method, object argument = null) =>
            persistentCalls.Add(new PersistentCall { target = target, method = method, argument = argument });

        public void RemoveAllListeners() => listeners.Clear();
        protected void Add(Delegate call) => listeners.Add(call);

        protected IEnumerable<T> Calls<T>(params object[] args) where T : Delegate
        {
            var runtime = listeners.ToArray();
            foreach (var p in persistentCalls.ToArray()) p.Invoke(args);
            return runtime.Cast<T>();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (var call in Calls<UnityAction>()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's UnityEvent&lt;T0&gt;, this class and the two-argument one below have no
        /// AddListener, so only persistent calls added with AddPersistentListener reach them; this
        /// includes Slider and Dropdown onValueChanged.
        /// </summary>
        public void Invoke(T0 arg0) { foreach (var call in Calls<UnityAction<T0>>(arg0)) call(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1) { foreach (var call in Calls<UnityAction<T0, T1>>(arg0, arg1)) call(arg0, arg1); }
    }
}
