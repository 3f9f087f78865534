// Stand-in for what the Unity editor saves in prefabs and scenes (engine stand-in, not a Unity API): builds GameObjects from spec lines
// (prefabs.txt, the host's scene table) - components, children, tags, positions, serialized field values - and fills the remaining
// serialized fields as the editor would have left them.
//
// A spec is `Comp,Comp` (maybe empty) followed by TAB-separated items, applied in order:
//   tag=NAME | layer=N | active=false | pos=X,Y,Z         the root object (pos: local position)
//   child/path#tag=NAME (#layer, #active, #pos)           the same for a child (a path /Root/child starts at a scene root)
//   child/path=CompA,CompB                                a child (missing parents made on the way, in order) with those components (maybe none)
//   [child/path:]Type.field=VALUE                         a field (or settable property) of the Type component on the root or that child
//                                                         (field.sub or field[i].sub reach into a class value or an element);
//                                                         VALUE: N* (array/List of N elements, filled as the filler does; objects and
//                                                         components become children named <field><i>), @res/path (Resources.Load of the
//                                                         field's type), >child/path (the object, or its component of the field's type;
//                                                         >/Root/path starts at a scene root; >a,>b fills an array/List), null (stays null),
//                                                         or a literal (int, float, bool, string, enum, Vector2/3 as X,Y[,Z], Color as
//                                                         R,G,B[,A]); A|B|C fills an array/List with those literals.
//   [child/path:]Type.event+=[>target/path:]Comp.Method[(ARG)]  a listener saved on that UnityEvent (e.g. Button.onClick): the public
//                                                         Method of the Comp on the target (by default on the event's object or its
//                                                         nearest parent, else the Comp a spec placed), with ARG (a literal or >path)
// Then every null serialized field is filled: a GameObject/Transform/Component field takes the child named after it (made when missing);
// a Component field first takes a game component of its type that a spec placed (or a prefab root's own, or the scene's Main Camera
// for a field named like it). References the inspector hides ([HideInInspector]) stay null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class Spec
	{
		internal readonly string[] names, items;
		Type[] types;
		internal Spec(string line)
		{
			var p = line.Split('\t').Select(s => s.Trim()).ToArray();
			names = p[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
			items = p.Skip(1).Where(s => s.Length > 0).ToArray();
		}

		internal Type[] Types(string where) => types ?? (types = names.Select(n => Builder.CompType(n, where)).Where(t => t != null).ToArray());
	}

	internal static class Builder
	{
		const int FillDepth = 3;
		static readonly Assembly stubs = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

		sealed class Ctx
		{
			public string where;
			// Components a field of their type gets instead of a new child: the game components the specs place (scene objects, children),
			// a prefab root's own components, the scene's Main Camera.
			public readonly List<Component> lookup = new List<Component>();
			public readonly List<Component> made = new List<Component>();
			public readonly List<GameObject> roots = new List<GameObject>();
			public readonly HashSet<(object, string)> keepNull = new HashSet<(object, string)>();
			public readonly List<(string item, Action add)> listeners = new List<(string, Action)>();
		}

		internal static Type CompType(string name, string where)
		{
			var t = Resources.FindType(name);
			if (t == null) Debug.LogError(where + ": no component type " + name);
			return t;
		}

		internal static GameObject Prefab(string path, Spec spec)
		{
			Engine.assetMode++; Engine.building++;
			try
			{
				var ctx = new Ctx { where = "prefabs.txt " + path };
				var g = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				ctx.roots.Add(g);
				foreach (var t in spec.Types(ctx.where)) ctx.lookup.Add(Add(g, t, ctx));
				Apply(g, spec, ctx);
				FillAll(ctx);
				return g;
			}
			finally { Engine.building--; Engine.assetMode--; }
		}

		// A scene: the Main Camera under its holder, then one root per spec named after its first component (a component that requires a Camera goes on the camera).
		internal static List<GameObject> Scene(string name, List<Spec> specs)
		{
			var ctx = new Ctx { where = "scene " + name };
			Engine.building++;
			try
			{
				// The camera stands at the origin of the holder that moves it (a shake moves the camera itself, then puts it back there).
				var holder = new GameObject("CameraHolder");
				holder.transform.position = new Vector3(0, 0, -10);
				var cam = new GameObject("Main Camera") { tag = "MainCamera" };
				cam.transform.SetParent(holder.transform, false);
				ctx.lookup.Add(cam.AddComponent<Camera>());
				ctx.roots.Add(holder);
				var owners = new List<GameObject>();
				foreach (var s in specs)
				{
					var ts = s.Types(ctx.where);
					if (ts.Length == 0) { owners.Add(null); continue; }
					bool onCamera = ts[0].GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>().Any(r => r.m_Type0 == typeof(Camera) || r.m_Type1 == typeof(Camera) || r.m_Type2 == typeof(Camera));
					var g = onCamera ? cam : new GameObject(ts[0].Name);
					foreach (var t in ts) Shared(Add(g, t, ctx), ctx);
					if (!onCamera) { ctx.roots.Add(g); if (Engine.StartsInactive?.Invoke(ts[0]) == true) g.active = false; }
					owners.Add(g);
				}
				for (int i = 0; i < specs.Count; i++) if (owners[i] != null) Apply(owners[i], specs[i], ctx);
				FillAll(ctx);
			}
			finally { Engine.building--; }
			return ctx.roots;
		}

		static Component Add(GameObject g, Type t, Ctx ctx)
		{
			var c = g.AddComponent(t);
			Dress(g, t);
			ctx.made.Add(c);
			return c;
		}

		static void Shared(Component c, Ctx ctx) { if (c.GetType().Assembly != stubs) ctx.lookup.Add(c); }

		// Filled, then the saved listeners are resolved (their targets may be objects the filler made).
		static void FillAll(Ctx ctx)
		{
			foreach (var c in ctx.made.ToList()) if (!(c is Camera)) Fill(c, c.gameObject, 0, ctx);
			foreach (var (item, add) in ctx.listeners)
			{
				try { add(); }
				catch (Exception e) { Debug.LogError(ctx.where + ": " + item + ": " + e.Message); }
			}
		}

		// ---- spec items ----
		static void Apply(GameObject root, Spec spec, Ctx ctx)
		{
			foreach (var item in spec.items)
			{
				try { ApplyItem(root, item, ctx); }
				catch (Exception e) { Debug.LogError(ctx.where + ": " + item + ": " + e.Message); }
			}
		}

		static void ApplyItem(GameObject root, string item, Ctx ctx)
		{
			int eq = item.IndexOf('=');
			if (eq <= 0) throw new FormatException("expected NAME=VALUE");
			string left = item.Substring(0, eq).Trim(), value = item.Substring(eq + 1).Trim();
			if (left.EndsWith("+")) { ctx.listeners.Add((item, () => Listen(root, left.TrimEnd('+'), value, ctx))); return; }
			int hash = left.IndexOf('#');
			if (hash >= 0 || left == "tag" || left == "layer" || left == "active" || left == "pos")
			{
				var o = Path(root, hash >= 0 ? left.Substring(0, hash) : "", ctx);
				switch (hash >= 0 ? left.Substring(hash + 1) : left)
				{
					case "tag": o.tag = value; break;
					case "layer": o.layer = int.Parse(value, CultureInfo.InvariantCulture); break;
					case "active": o.active = bool.Parse(value); break;
					case "pos": o.tr.localPosition = (Vector3)Literal(value, typeof(Vector3)); break;
					default: throw new FormatException("unknown attribute " + left);
				}
				return;
			}
			int colon = left.LastIndexOf(':');
			string rest = colon >= 0 ? left.Substring(colon + 1) : left;
			int dot = rest.IndexOf('.');
			if (colon < 0 && dot < 0)
			{
				var ch = Path(root, left, ctx);
				foreach (var n in value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var t = CompType(n.Trim(), ctx.where);
					if (t == null) continue;
					Shared(Add(ch, t, ctx), ctx);
					if (Engine.StartsInactive?.Invoke(t) == true) ch.active = false;
				}
				return;
			}
			if (dot <= 0) throw new FormatException("expected Type.field");
			var owner = Path(root, colon >= 0 ? left.Substring(0, colon) : "", ctx);
			var type = CompType(rest.Substring(0, dot), ctx.where);
			if (type == null) return;
			object target = owner.GetComponent(type) ?? throw new MissingMemberException("no " + type.Name + " on " + owner.name);
			// field.field[i].field: the steps before the last one walk into the field's (class) value or element i.
			var steps = rest.Substring(dot + 1).Split('.');
			var chain = new List<object> { target };
			for (int i = 0; i < steps.Length - 1; i++) chain.Add(target = Get(target, steps[i]) ?? MakeStep(target, steps[i], owner, ctx) ?? throw new NullReferenceException(steps[i] + " is null"));
			Set(target, steps[steps.Length - 1], value, owner, ctx);
			// A struct value or element walked into is a boxed copy: put the changed copies back, innermost first.
			for (int i = steps.Length - 2; i >= 0; i--) if (chain[i + 1].GetType().IsValueType) Put(chain[i], steps[i], chain[i + 1]);
		}

		// A listener saved on the event `[child/path:]Type.event`: `[>target/path:]Comp.Method[(ARG)]` calls the public Method of the Comp
		// component on the target, by default on the event's object or its nearest parent having one, else the one the specs placed.
		static void Listen(GameObject root, string left, string value, Ctx ctx)
		{
			int colon = left.LastIndexOf(':'), paren = value.IndexOf('(');
			var owner = Path(root, colon >= 0 ? left.Substring(0, colon) : "", ctx);
			string rest = left.Substring(colon + 1), arg = paren >= 0 ? value.Substring(paren + 1).TrimEnd(')') : null;
			var type = CompType(rest.Substring(0, Math.Max(0, rest.IndexOf('.'))), ctx.where);
			var ev = Get(owner.GetComponent(type) ?? throw new MissingMemberException("no " + type?.Name + " on " + owner.name), rest.Substring(rest.IndexOf('.') + 1)) as Events.UnityEventBase
				?? throw new ArgumentException(rest + " is not an event");
			if (paren >= 0) value = value.Substring(0, paren);
			GameObject at = null;
			if (value.StartsWith(">")) { at = (GameObject)Ref(owner, value.Substring(1, value.LastIndexOf(':') - 1), typeof(GameObject), ctx); value = value.Substring(value.LastIndexOf(':') + 1); }
			int dot = value.LastIndexOf('.');
			var tt = CompType(value.Substring(0, Math.Max(0, dot)), ctx.where) ?? throw new ArgumentException("expected Type.Method");
			Component target = at == null ? null : at.GetComponent(tt) ?? throw new ArgumentException("no " + tt.Name + " on " + at.name);
			for (var t = owner.tr; target == null && t != null; t = t.parent) target = t.gameObject.GetComponent(tt);
			target = target ?? ctx.lookup.FirstOrDefault(tt.IsInstanceOfType) ?? throw new ArgumentException("no " + tt.Name + " to call");
			var m = tt.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == value.Substring(dot + 1) && x.GetParameters().Length == (arg == null ? 0 : 1))
				?? throw new MissingMethodException(tt.Name + " has no public " + value.Substring(dot + 1) + " taking " + (arg == null ? 0 : 1) + " argument(s)");
			var pt = m.GetParameters().Select(p => p.ParameterType).FirstOrDefault();
			ev.persistent.Add((target, m, arg == null ? new object[0] : new[] { arg.StartsWith(">") ? Ref(owner, arg.Substring(1), pt, ctx) : Literal(arg, pt) }));
		}

		static void Put(object target, string step, object value)
		{
			int b = step.IndexOf('[');
			var m = Member(target.GetType(), b < 0 ? step : step.Substring(0, b));
			if (b >= 0) ((IList)(m.f != null ? m.f.GetValue(target) : m.p.GetValue(target)))[int.Parse(step.Substring(b + 1).TrimEnd(']'), CultureInfo.InvariantCulture)] = value;
			else if (m.f != null) m.f.SetValue(target, value); else m.p.SetValue(target, value);
		}

		// A null field on the way (not an element) is made first as the filler would make it, e.g. an asset whose values the spec then sets.
		static object MakeStep(object target, string step, GameObject owner, Ctx ctx)
		{
			if (step.IndexOf('[') >= 0) return null;
			var (f, p) = Member(target.GetType(), step);
			var v = Make(f?.FieldType ?? p.PropertyType, step, owner, 0, ctx);
			if (f != null) f.SetValue(target, v); else p.SetValue(target, v);
			return v;
		}

		static object Get(object target, string step)
		{
			int b = step.IndexOf('[');
			var m = Member(target.GetType(), b < 0 ? step : step.Substring(0, b));
			var v = m.f != null ? m.f.GetValue(target) : m.p.GetValue(target);
			return b < 0 ? v : ((IList)v)[int.Parse(step.Substring(b + 1).TrimEnd(']'), CultureInfo.InvariantCulture)];
		}

		static (FieldInfo f, PropertyInfo p) Member(Type type, string member)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = type; t != null; t = t.BaseType)
			{
				var f = t.GetField(member, all);
				if (f != null) return (f, null);
				var p = t.GetProperty(member, all);
				if (p != null && p.CanWrite) return (null, p);
			}
			throw new MissingMemberException(type.Name + " has no field " + member);
		}

		static void Set(object target, string member, string value, GameObject owner, Ctx ctx)
		{
			var (f, p) = Member(target.GetType(), member);
			var ft = f?.FieldType ?? p.PropertyType;
			object v;
			if (value == "null") { v = null; ctx.keepNull.Add((target, member)); }
			else if (value.EndsWith("*") && int.TryParse(value.TrimEnd('*'), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) v = Collection(ft, n, member, owner, ctx);
			else if (value.StartsWith("@"))
			{
				v = Resources.Load(value.Substring(1), ft);
				if (v == null) throw new ArgumentException("no resource " + value.Substring(1) + " of type " + ft.Name);
			}
			else if (value.StartsWith(">"))
			{
				var refs = value.Split(',').Select(s => s.Trim()).ToArray();
				var et = Element(ft);
				if (et != null && refs.All(r => r.StartsWith(">"))) v = Fill(ft, refs.Select(r => Ref(owner, r.Substring(1), et, ctx)).ToList());
				else v = Ref(owner, value.Substring(1), ft, ctx);
			}
			else if (value.Contains('|') && Element(ft) is Type lt) v = Fill(ft, value.Split('|').Select(x => Literal(x, lt)).ToList());
			else v = Literal(value, ft);
			if (f != null) f.SetValue(target, v); else p.SetValue(target, v);
		}

		static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		static object Fill(Type collection, List<object> values)
		{
			var et = Element(collection);
			if (collection.IsArray) { var a = Array.CreateInstance(et, values.Count); for (int i = 0; i < values.Count; i++) a.SetValue(values[i], i); return a; }
			var l = (IList)Activator.CreateInstance(collection);
			foreach (var x in values) l.Add(x);
			return l;
		}

		// N elements, each made as the filler makes a field's value; objects and components become (or reuse) the children <field><i>.
		static object Collection(Type ft, int n, string field, GameObject owner, Ctx ctx)
		{
			var et = Element(ft) ?? throw new ArgumentException(field + " is not an array or List");
			var values = new List<object>();
			for (int i = 0; i < n; i++)
			{
				object e;
				if (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)) e = Obj(owner, field + i, et, 0, ctx);
				else if (et.IsValueType)
				{
					e = Activator.CreateInstance(et);
					if (!et.IsPrimitive && !et.IsEnum && et.Assembly != stubs && et.IsDefined(typeof(SerializableAttribute), false)) Fill(e, owner, 1, ctx);
				}
				else e = Make(et, field + i, owner, 0, ctx);
				values.Add(e);
			}
			return Fill(ft, values);
		}

		static object Ref(GameObject from, string path, Type t, Ctx ctx)
		{
			var g = Path(from, path, ctx);
			if (t == typeof(GameObject) || t == typeof(Object)) return g;
			if (typeof(Transform).IsAssignableFrom(t)) return g.tr;
			return g.GetComponent(t) ?? (t.IsAbstract ? throw new ArgumentException("no " + t.Name + " on " + g.name) : Add(g, t, ctx));
		}

		static object Literal(string s, Type t)
		{
			var u = Nullable.GetUnderlyingType(t) ?? t;
			if (u == typeof(string)) return s;
			if (u == typeof(bool)) return s == "1" || bool.Parse(s);
			if (u.IsEnum) return Enum.Parse(u, s, true);
			if (u == typeof(Vector3) || u == typeof(Vector2) || u == typeof(Color))
			{
				var f = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
				if (u == typeof(Color)) return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1);
				var v = new Vector3(f[0], f.Length > 1 ? f[1] : 0, f.Length > 2 ? f[2] : 0);
				return u == typeof(Vector2) ? (object)(Vector2)v : v;
			}
			return Convert.ChangeType(s, u, CultureInfo.InvariantCulture);
		}

		// The child at path (parts split by '/'), made where missing; /Root/path starts at a scene root.
		static GameObject Path(GameObject g, string path, Ctx ctx)
		{
			if (path.StartsWith("/"))
			{
				var top = path.Split('/')[1];
				g = ctx.roots.FirstOrDefault(r => r.name == top) ?? throw new ArgumentException("no root object " + top);
				path = path.Substring(top.Length + 1);
			}
			foreach (var part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) g = Child(g, part.Trim());
			return g;
		}

		// ---- serialized fields ----
		// Fields Unity would serialize (public or [SerializeField], not static/readonly/[NonSerialized]) declared in game types.
		static FieldInfo[] SerializedFields(Type type)
		{
			if (serialized.TryGetValue(type, out var r)) return r;
			var l = new List<FieldInfo>();
			for (var t = type; t != null && t.Assembly != stubs && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.Name.Contains('<') && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) l.Add(f);
			return serialized[type] = l.ToArray();
		}

		static void Fill(object target, GameObject owner, int depth, Ctx ctx)
		{
			foreach (var f in SerializedFields(target.GetType()))
			{
				if (f.FieldType.IsValueType || f.GetValue(target) != null || ctx.keepNull.Contains((target, f.Name))) continue;
				// The editor cannot assign a reference the inspector hides: it stays null.
				if (typeof(Object).IsAssignableFrom(f.FieldType) && f.IsDefined(typeof(HideInInspector), true)) continue;
				var v = Make(f.FieldType, f.Name, owner, depth, ctx);
				if (v != null) f.SetValue(target, v);
			}
		}

		static object Make(Type t, string name, GameObject owner, int depth, Ctx ctx)
		{
			if (t == typeof(GameObject)) return Child(owner, name);
			if (typeof(Component).IsAssignableFrom(t))
			{
				if (t != typeof(Transform) && t != typeof(RectTransform) && t != typeof(Component))
				{
					// A scene holds one object per table entry; of its cameras only a field named like the main camera gets the scene's Main Camera.
					var s = ctx.lookup.FirstOrDefault(c => t.IsInstanceOfType(c) && (!(c is Camera) || name.IndexOf("main", StringComparison.OrdinalIgnoreCase) >= 0));
					if (s != null) return s;
				}
				return Obj(owner, name, t, depth, ctx);
			}
			if (t == typeof(Sprite)) return Sprite.Placeholder(name);
			if (t == typeof(Texture2D) || t == typeof(Texture)) return new Texture2D(4, 4) { name = name };
			if (t == typeof(Material)) return new Material((Shader)null) { name = name };
			if (t == typeof(Font)) return new Font(name);
			if (t == typeof(AudioClip)) return new AudioClip { name = name };
			// An asset the editor references (a ScriptableObject, e.g. a Spine atlas): a blank one named after the field, its values set by spec items.
			if (typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract) { var so = ScriptableObject.CreateInstance(t); so.name = name; return so; }
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (IsUnityEvent(t)) return t.IsAbstract ? null : Activator.CreateInstance(t, true);
			if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != stubs && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null && depth + 1 < FillDepth)
			{
				var o = Activator.CreateInstance(t);
				Fill(o, owner, depth + 1, ctx);
				return o;
			}
			return null;
		}

		// The child named name (reused when there is one) as GameObject, Transform or a component of type t (reused, or added and filled).
		static object Obj(GameObject owner, string name, Type t, int depth, Ctx ctx)
		{
			bool fresh = !owner.tr.children.Any(c => c.go.name == name);
			if (fresh && (t.IsAbstract || t.ContainsGenericParameters)) return null;
			var ch = Child(owner, name);
			if (t == typeof(GameObject)) return ch;
			if (t.IsAssignableFrom(typeof(RectTransform))) return ch.transform;
			var comp = ch.GetComponent(t);
			if (comp != null || t.IsAbstract || t.ContainsGenericParameters) return comp;
			comp = ch.AddComponent(t);
			Dress(ch, t);
			if (fresh && Engine.StartsInactive?.Invoke(t) == true) ch.active = false;
			if (depth + 1 < FillDepth) Fill(comp, ch, depth + 1, ctx);
			return comp;
		}

		// The editor's default Button and Toggle carry a child Text label.
		static void Dress(GameObject g, Type t)
		{
			var text = stubs.GetType("UnityEngine.UI.Text");
			if ((t.FullName == "UnityEngine.UI.Button" || t.FullName == "UnityEngine.UI.Toggle") && text != null && g.GetComponentInChildren(text, true) == null)
				Child(g, "Text").AddComponent(text);
		}

		static GameObject Child(GameObject owner, string name)
		{
			var old = owner.tr.children.FirstOrDefault(c => c.go.name == name);
			if (old != null) return old.go;
			var g = new GameObject(name);
			g.tr.SetParent(owner.tr, false);
			return g;
		}

		internal static bool IsUnityEvent(Type t) { for (; t != null; t = t.BaseType) if (t.FullName == "UnityEngine.Events.UnityEventBase") return true; return false; }
	}
}
