// Stand-in for Unity's UnityEngine.Events (engine stand-in): UnityAction delegates and UnityEvent
// with run-time listeners (AddListener/RemoveAllListeners/Invoke). Invoke runs a
// snapshot of the listeners, so a listener may add or remove listeners while it runs.
using System;
using System.Collections.Generic;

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
		protected Delegate[] Snapshot() { return listeners.ToArray(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void Invoke() { foreach (var d in Snapshot()) ((UnityAction)d)(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void Invoke(T0 arg0) { foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
	}
}
