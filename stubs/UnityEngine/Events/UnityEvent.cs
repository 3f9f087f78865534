// Stand-in for Unity's UnityEngine.Events (engine stand-in): UnityAction delegates and UnityEvent
// with run-time listeners (AddListener/RemoveAllListeners/Invoke), and the listeners
// the editor saved (persistent calls: a target object's public method, with its argument if any),
// which run first, stay through RemoveAllListeners and go along with Instantiate. Invoke runs a
// snapshot of the listeners, so a listener may add or remove listeners while it runs.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> listeners = new List<Delegate>();
		protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
		public void RemoveAllListeners() { listeners.Clear(); }
		internal readonly List<(Object target, MethodInfo method, object[] args)> persistent = new List<(Object, MethodInfo, object[])>();
		protected Delegate[] Snapshot() { return listeners.ToArray(); }
		protected void RunPersistent()
		{
			foreach (var (target, method, args) in persistent.ToArray())
				if (target != null)
					try { method.Invoke(target, args); }
					catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void Invoke() { RunPersistent(); foreach (var d in Snapshot()) ((UnityAction)d)(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void Invoke(T0 arg0) { RunPersistent(); foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
	}
}
