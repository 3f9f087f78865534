// Stand-in for Unity's UnityEngine.GameObject (engine stand-in): components, activation, tags, layers, Find, messages. Every GameObject's transform is a RectTransform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool active = true, dontDestroy, asset;
		string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Type.EmptyTypes) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			asset = Engine.assetMode > 0;
			tr = new RectTransform { go = this };
			comps.Add(tr);
			Engine.Register(this);
			foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public GameObject gameObject => this;
		public Transform transform => tr;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Any integer is accepted as a layer here, while Unity only allows 0 to 31 and logs an
		/// error otherwise.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag and null becomes "Untagged", while Unity throws for a
		/// tag that is not defined in its tag manager.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value ?? "Untagged"; } }
		public bool CompareTag(string t) => _tag == t;

		public void SetActive(bool value)
		{
			if (active == value || destroyed) return;
			active = value;
			// A body whose object goes inactive leaves the physics world, and its velocity with it.
			if (!value) foreach (var rb in GetComponentsInChildren<Rigidbody2D>(true)) rb.velocity = Vector2.zero;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return tr;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (t != null && GetComponent(t) == null && !t.IsAbstract) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) { foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() => Comps(typeof(T), false, false).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => (T)(object)Comps(typeof(T), true, false).FirstOrDefault();
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)Comps(typeof(T), true, includeInactive).FirstOrDefault();
		public Component GetComponentInChildren(Type type, bool includeInactive = false) => Comps(type, true, includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => Comps(typeof(T), true, false).Cast<T>().ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Comps(typeof(T), true, includeInactive).Cast<T>().ToArray();
		public T GetComponentInParent<T>() => (T)(object)Parents(typeof(T), false).FirstOrDefault();

		internal IEnumerable<Component> Comps(Type type, bool children, bool inactive)
		{
			if (!children || inactive || activeInHierarchy)
				foreach (var c in comps.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			if (children)
				foreach (var ch in tr.children.ToArray())
					foreach (var c in ch.gameObject.Comps(type, true, inactive)) yield return c;
		}
		IEnumerable<Component> Parents(Type type, bool inactive)
		{
			for (var t = tr; t != null; t = t.parent)
				if (inactive || t.gameObject.activeInHierarchy)
					foreach (var c in t.gameObject.Comps(type, false, true)) yield return c;
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Message(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object value) => BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (var g in tr.Subtree()) if (g.activeInHierarchy) any |= Engine.Message(g, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (var t = tr; t != null; t = t.parent) any |= Engine.Message(t.gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains('/'))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var r in Engine.Roots) if (r.name == parts[0] && r.activeInHierarchy) { var t = r.transform.Find(parts[1]); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; }
				return null;
			}
			return Engine.Live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		/// <summary>
		/// A tag that was never defined just finds nothing here, while Unity throws for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}
}
