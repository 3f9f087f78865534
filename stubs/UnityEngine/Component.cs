// Stand-in for Unity's UnityEngine.Component and Behaviour (engine stand-in): forwards to the GameObject; Behaviour.enabled drives OnEnable/OnDisable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) => go.CompareTag(t);

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object value) => go.BroadcastMessage(methodName, value);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => go.BroadcastMessage(methodName, value, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(methodName, value, options);
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		// Life-cycle bookkeeping (used for MonoBehaviours): Awake called, OnEnable in force, Start called.
		internal bool awoken, isOn, started;
		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; if (go != null) Engine.Refresh(go, false); }
		}
		public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
	}
}
