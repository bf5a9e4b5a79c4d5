// Stand-in for Unity's UnityEngine.Events: UnityEvent with run-time listeners and persistent calls (the
// calls that the inspector wires). Not Unity's code. Invoke runs the persistent calls first, then the
// run-time listeners; RemoveAllListeners leaves the persistent calls alone; Instantiate re-targets them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        #region Variables
        private List<(Object target, string method, object argument)> persistentCalls = new List<(Object, string, object)>();
        #endregion

        #region Methods
        /// <summary>
        /// Stand-in only: what the inspector wires, a call of a public method of target with at most
        /// one argument; without one, a method with a parameter gets the event's own argument.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add((target, methodName, argument));
        }

        protected void InvokePersistent(object[] eventArguments)
        {
            foreach ((Object target, string methodName, object argument) in persistentCalls.ToArray())
            {
                MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(m => m.Name == methodName && m.GetParameters().Length <= 1);
                object[] arguments = method.GetParameters().Length == 0 ? null : argument != null ? new[] { argument } : eventArguments;
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> copies)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistentCalls = persistentCalls.Select(c => (copies.TryGetValue(c.target, out Object t) ? t : c.target, c.method, c.argument)).ToList();
            return copy;
        }
        #endregion
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
        }
    }
}
