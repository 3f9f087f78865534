// Stand-in for the Unity player loop (engine stand-in, not a Unity API): the Engine handle the host and tests drive - object registry, life cycle by reflection, frame loop, coroutines, Invoke, Destroy, scene table and loading, Instantiate (building objects from specs: Builder.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

// The stand-ins' test switches (BillingService.TestPurchaseSucceeds, FB.TestLogIn, ...) are internal: only the tests reach them.
[assembly: InternalsVisibleTo("Game.Tests")]

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<(double due, Object obj)> timedDestroy = new List<(double, Object)>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<(string name, List<Spec> objects)> scenes = new List<(string, List<Spec>)>();
		static readonly List<(AsyncOperation op, int index, LoadSceneMode mode)> asyncLoads = new List<(AsyncOperation, int, LoadSceneMode)>();
		static (int index, LoadSceneMode mode, AsyncOperation op)? pendingLoad;
		internal static int assetMode, building, frameCount, sceneIndex = -1;
		internal static double time, unscaledTime;

		/// <summary>Errors and exceptions logged since Reset (Debug.LogError/LogException, and exceptions the engine caught).</summary>
		public static readonly List<string> Errors = new List<string>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;
		/// <summary>What Application.internetReachability answers.</summary>
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>Host hook: component types whose scene object (or field-filled child) starts inactive, as objects the editor left switched off.</summary>
		public static Func<Type, bool> StartsInactive;

		public static void Reset()
		{
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); timedDestroy.Clear(); pendingDestroy.Clear();
			scenes.Clear(); asyncLoads.Clear(); pendingLoad = null; assetMode = building = frameCount = 0; sceneIndex = -1;
			time = unscaledTime = 0; Time.timeScale = 1; Errors.Clear(); QuitRequested = false;
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork; StartsInactive = null;
			// Every Reset gives the random generator the same fixed seed, so runs repeat exactly,
			// whereas Unity seeds it differently at each start.
			Random.InitState(12345); Input.Clear(); Physics2D.touching.Clear(); Resources.cache.Clear(); SceneManager.ClearEvents(); PlayerPrefs.Load();
		}
		/// <summary>A scene whose objects are spec lines as in prefabs.txt without the path: `Comp,Comp` then TAB-separated items (see Builder.cs).</summary>
		public static void AddScene(string name, IEnumerable<string> objects) => scenes.Add((name, objects.Select(o => new Spec(o)).ToList()));
		internal static int SceneCount => scenes.Count;
		internal static string SceneName(int i) => i >= 0 && i < scenes.Count ? scenes[i].name : null;
		internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name || s.name.EndsWith("/" + name));

		public static void Start(string firstScene)
		{
			int i = SceneIndex(firstScene);
			if (i < 0) throw new ArgumentException("Scene not in the scene table: " + firstScene);
			LoadNow(i, LoadSceneMode.Single);
		}

		public static IEnumerable<GameObject> Roots => objects.Where(g => !g.destroyed && g.tr._parent == null).ToList();
		public static IEnumerable<GameObject> Live => objects.Where(g => !g.destroyed).ToList();
		public static T Find<T>() where T : Object => (T)Find(typeof(T));
		public static Object Find(Type type) => FindAll(type, true).FirstOrDefault();

		internal static IEnumerable<Object> FindAll(Type type, bool inactive)
		{
			foreach (var g in objects.ToArray())
			{
				if (g.destroyed || !(inactive || g.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.comps.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- frame loop ----
		public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

		public static void Frame()
		{
			frameCount++;
			unscaledTime += Time.FrameTime;
			time += Time.deltaTime;
			Input.BeginFrame();
			RunStarts();
			// FixedUpdate and the physics step run exactly once a frame, whatever time has passed;
			// Unity runs them zero or more times a frame, one for each fixed step that has
			// elapsed.
			Broadcast("FixedUpdate");
			Physics2D.Step();
			Broadcast("Update");
			RunInvokes();
			RunCoroutines(false);
			Broadcast("LateUpdate");
			foreach (var a in asyncLoads.ToList())
			{
				// Each frame adds 0.3 to the progress, capped at 0.9, so a load starting from 0 is
				// ready on its third frame and activates then if allowSceneActivation is set; in
				// Unity, progress follows the real loading and likewise stops at 0.9 while
				// activation is held back.
				a.op.prog = Math.Min(0.9f, a.op.prog + 0.3f);
				if (a.op.prog >= 0.9f && a.op.allowSceneActivation) { asyncLoads.Remove(a); pendingLoad = (a.index, a.mode, a.op); }
			}
			RunCoroutines(true);
			ProcessDestroys();
			if (pendingLoad.HasValue) { var p = pendingLoad.Value; pendingLoad = null; LoadNow(p.index, p.mode); p.op?.Finish(); }
			Input.EndFrame();
		}

		/// <summary>A key goes down for one frame, then up for the next (both frames run).</summary>
		public static void PressKey(KeyCode key) { Input.pendingDown.Add(key); Frame(); Input.pendingUp.Add(key); Frame(); }
		/// <summary>Sets the mouse position (screen pixels) and whether button 0 is held.</summary>
		public static void SetMouse(Vector3 screenPosition, bool pressed) { Input.mouse = screenPosition; Input.button = pressed; }

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var list = behaviours.Where(b => b.isOn && !b.started).ToList();
				if (list.Count == 0) return;
				foreach (var b in list) if (b.isOn && !b.started) { b.started = true; CallByName(b, "Start"); }
			}
		}

		static void Broadcast(string method)
		{
			foreach (var b in behaviours.ToArray())
				if (b.isOn && b.started && !b.destroyed) { var m = FindMethod(b.GetType(), method, 0); if (m != null) Invoke(b, m, null); }
		}

		static void RunInvokes()
		{
			foreach (var i in invokes.ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (time < i.due - 1e-5 || frameCount <= i.frame) continue;
				if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
				var m = FindMethod(i.owner.GetType(), i.method, 0);
				if (m != null) Invoke(i.owner, m, null);
			}
		}

		internal static void AddInvoke(MonoBehaviour b, string method, float t, float rate)
		{
			if (FindMethod(b.GetType(), method, 0) == null) { Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + method + " couldn't be called."); return; }
			invokes.Add(new InvokeEntry { owner = b, method = method, due = time + t, rate = rate, frame = t <= 0 ? frameCount : -1 });
		}
		internal sealed class InvokeEntry { public MonoBehaviour owner; public string method; public double due; public float rate; public int frame; }

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToList())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.Stop(); continue; }
				if (endOfFrame ? c.wait == Coroutine.Wait.EndOfFrame : c.wait != Coroutine.Wait.EndOfFrame && c.Ready()) c.Step();
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (b.go == null || b.destroyed || !b.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(b, routine, name);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour b) { foreach (var c in coroutines.Where(c => c.owner == (object)b).ToList()) c.Stop(); }

		// ---- life cycle ----
		internal static void Register(GameObject g) { if (!g.asset) objects.Add(g); }

		internal static void Added(Component c)
		{
			if (c.go.asset) return;
			if (c is MonoBehaviour b) behaviours.Add(b);
			if (building == 0) RefreshComp(c);
		}

		// Brings Awake/OnEnable/OnDisable up to date with the objects' active and enabled state.
		internal static void Refresh(GameObject g, bool recurse = true)
		{
			if (building > 0 || g.asset) return;
			foreach (var x in recurse ? g.tr.Subtree().ToList() : new List<GameObject> { g })
				foreach (var c in x.comps.ToArray()) RefreshComp(c);
		}

		static void RefreshComp(Component c)
		{
			if (!(c is MonoBehaviour b) || b.destroyed || b.go == null || b.go.asset) return;
			if (b.go.activeInHierarchy && !b.awoken) { b.awoken = true; CallByName(b, "Awake"); }
			bool on = !b.destroyed && b._enabled && b.go.activeInHierarchy;
			if (on && !b.isOn) { b.isOn = true; CallByName(b, "OnEnable"); }
			else if (!on && b.isOn) { b.isOn = false; CallByName(b, "OnDisable"); }
			if (!b.go.activeInHierarchy) StopCoroutines(b);
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> found = new Dictionary<(Type, string, int), MethodInfo>();
		/// <summary>Finds a method by name in the type or its bases, any visibility; argc -1 = any count.</summary>
		public static MethodInfo FindMethod(Type t, string name, int argc)
		{
			if (found.TryGetValue((t, name, argc), out var r)) return r;
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var x = t; x != null && x != typeof(object) && r == null; x = x.BaseType)
				r = x.GetMethods(f).FirstOrDefault(m => m.Name == name && !m.ContainsGenericParameters && (argc < 0 || m.GetParameters().Length == argc));
			return found[(t, name, argc)] = r;
		}

		/// <summary>Sends a message (e.g. OnApplicationPause with true) to every live MonoBehaviour, as Unity does for application events.</summary>
		public static void SendToAll(string method, object arg = null)
		{
			foreach (var g in Live) if (g.activeInHierarchy) Message(g, method, arg);
		}

		/// <summary>Calls a parameterless method by name if the object has one (an IEnumerator result on a MonoBehaviour runs as a coroutine).</summary>
		public static void CallByName(object target, string name)
		{
			var m = FindMethod(target.GetType(), name, 0);
			if (m == null) return;
			var r = Invoke(target, m, null);
			if (r is IEnumerator e && target is MonoBehaviour b) StartCoroutine(b, e, null);
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(m.IsStatic ? null : target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		internal static bool Message(GameObject g, string method, object value)
		{
			bool any = false;
			foreach (var c in g.comps.ToArray())
			{
				if (!(c is MonoBehaviour b) || b.destroyed) continue;
				var m = FindMethod(b.GetType(), method, 1) ?? FindMethod(b.GetType(), method, 0);
				if (m == null) continue;
				any = true;
				var r = Invoke(b, m, m.GetParameters().Length == 0 ? null : new[] { value });
				if (r is IEnumerator e) StartCoroutine(b, e, null);
			}
			return any;
		}

		// ---- destroy ----
		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (t > 0) timedDestroy.Add((time + t, obj)); else pendingDestroy.Add(obj);
		}

		static void ProcessDestroys()
		{
			foreach (var d in timedDestroy.Where(d => time >= d.due - 1e-5).ToList()) { timedDestroy.Remove(d); pendingDestroy.Add(d.obj); }
			for (int pass = 0; pass < 10 && pendingDestroy.Count > 0; pass++)
			{
				var list = pendingDestroy.ToList(); pendingDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject g)
			{
				if (g.asset) return;
				var gos = g.tr.Subtree().ToList();
				var bs = gos.SelectMany(x => x.comps).OfType<MonoBehaviour>().ToList();
				foreach (var b in bs) if (b.isOn) { b.isOn = false; CallByName(b, "OnDisable"); }
				foreach (var b in bs) if (b.awoken && !b.destroyed) CallByName(b, "OnDestroy");
				g.tr._parent?.children.Remove(g.tr);
				foreach (var x in gos) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
				objects.RemoveAll(x => x.destroyed);
			}
			else if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.isOn) { b.isOn = false; CallByName(b, "OnDisable"); }
					if (b.awoken) CallByName(b, "OnDestroy");
				}
				c.go?.comps.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
			behaviours.RemoveAll(b => b.destroyed);
			invokes.RemoveAll(i => i.owner.destroyed);
			foreach (var co in coroutines.Where(co => co.owner.destroyed).ToList()) co.Stop();
		}

		// ---- scenes ----
		internal static void RequestLoad(int index, LoadSceneMode mode, AsyncOperation op)
		{
			if (op == null) pendingLoad = (index, mode, null);
			else asyncLoads.Add((op, index, mode));
		}

		static void LoadNow(int index, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				foreach (var r in Roots) if (!r.dontDestroy) DestroyNow(r);
			sceneIndex = index;
			var roots = Builder.Scene(scenes[index].name, scenes[index].objects);
			foreach (var r in roots) Refresh(r);
			SceneManager.RaiseLoaded(SceneManager.GetActiveScene(), mode);
		}

		// ---- Instantiate ----
		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			building++;
			try
			{
				root = CloneTree(src, map);
				root.name = src.name + "(Clone)";
				foreach (var kv in map.ToList()) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
				if (pos.HasValue) { root.tr.position = pos.Value; root.tr.rotation = rot.Value; }
				else if (parent == null || worldStays) { root.tr.position = src.tr.position; root.tr.rotation = src.tr.rotation; root.tr.localScale = src.tr.lossyScale; }
				if (parent != null) root.tr.SetParent(parent, worldStays);
			}
			finally { building--; }
			Refresh(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.active = src.active;
			var a = src.tr; var b = g.tr;
			b.localPosition = a.localPosition; b.localRotation = a.localRotation; b.localScale = a.localScale;
			if (a is RectTransform ra && b is RectTransform rb) { rb.anchorMin = ra.anchorMin; rb.anchorMax = ra.anchorMax; rb.pivot = ra.pivot; rb.sizeDelta = ra.sizeDelta; }
			map[src] = g; map[a] = b;
			foreach (var c in src.comps.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				if (c is Behaviour cb) ((Behaviour)n)._enabled = cb._enabled;
				g.comps.Add(n);
				Added(n);
				map[c] = n;
			}
			foreach (var ch in a.children.ToArray())
			{
				var cg = CloneTree(ch.gameObject, map);
				cg.tr._parent = b; b.children.Add(cg.tr);
			}
			return g;
		}

		static readonly Assembly stubs = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> copyable = new Dictionary<Type, FieldInfo[]>();
		static readonly Type[] bookkeeping = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(object) };

		// Fields Instantiate copies: all fields of stand-in types, the serialized fields of game types.
		static FieldInfo[] CopyableFields(Type type)
		{
			if (copyable.TryGetValue(type, out var r)) return r;
			var l = new List<FieldInfo>();
			for (var t = type; t != null && !bookkeeping.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (t.Assembly == stubs || (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.Name.Contains('<') && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) l.Add(f);
			return copyable[type] = l.ToArray();
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
		{
			foreach (var f in CopyableFields(src.GetType()))
			{
				if (Builder.IsUnityEvent(f.FieldType))
				{
					if (f.GetValue(dst) == null && !f.FieldType.IsAbstract) f.SetValue(dst, Activator.CreateInstance(f.FieldType, true));
					// The saved listeners go along, their targets and object arguments mapped onto the copy's objects.
					if (f.GetValue(src) is Events.UnityEventBase se && f.GetValue(dst) is Events.UnityEventBase de)
						foreach (var (t, m, args) in se.persistent) de.persistent.Add(((Object)Map(t, map), m, args.Select(x => Map(x, map)).ToArray()));
					continue;
				}
				if (Convert(f.GetValue(src), map, depth, out var v)) f.SetValue(dst, v);
			}
		}

		static object Map(object o, Dictionary<object, object> map) => o != null && map.TryGetValue(o, out var m) ? m : o;

		static bool Convert(object v, Dictionary<object, object> map, int depth, out object r)
		{
			r = v;
			if (v == null || v is string) return true;
			if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
			var t = v.GetType();
			if (t.IsValueType) return true;
			if (v is Delegate || Builder.IsUnityEvent(t) || depth > 8) return false;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) if (Convert(a.GetValue(i), map, depth + 1, out var e)) na.SetValue(e, i);
				r = na; return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) nl.Add(Convert(x, map, depth + 1, out var e) ? e : x);
				r = nl; return true;
			}
			if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
			{
				var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, map, depth + 1);
				r = n; return true;
			}
			return false;
		}
	}
}
