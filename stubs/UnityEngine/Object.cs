// Stand-in for Unity's UnityEngine.Object (engine stand-in): names, Unity null semantics, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType(s); also ScriptableObject and HideFlags.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Engine does the instantiating, destroying and searching; an object marked destroyed compares
	/// equal to null and converts to false, as in Unity.
	/// </summary>
	public class Object
	{
		static int nextId;
		internal bool destroyed;
		int id = ++nextId;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value ?? ""; } }
		public int GetInstanceID() => id;
		internal Object CloneObject() { var o = (Object)MemberwiseClone(); o.id = ++nextId; o.destroyed = false; return o; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
		public override int GetHashCode() => id;

		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		public static Object Instantiate(Object original) => Engine.Instantiate(original, null, false, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, null, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Instantiate(original, null, true, position, rotation);

		public static void Destroy(Object obj) => Engine.Destroy(obj, 0);
		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		/// <summary>
		/// allowDestroyingAssets is ignored and the object goes to DestroyNow like the other
		/// overload, while Unity refuses to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object FindObjectOfType(Type type) => Engine.FindAll(type, false).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type) => Engine.FindAll(type, false).ToArray();
	}

	public class UnityException : Exception { public UnityException() { } }

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type t) { var o = (ScriptableObject)Activator.CreateInstance(t, true); o.name = ""; Engine.CallByName(o, "Awake"); Engine.CallByName(o, "OnEnable"); return o; }
	}
}
