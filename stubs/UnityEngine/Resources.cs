// Stand-in for Unity's UnityEngine.Resources and TextAsset (engine stand-in): text assets are files Resources/<path>.txt|.json|.bytes beside the program, prefabs come from Resources/prefabs.txt, art types load as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Load checks a cache keyed by type and path, then a prefab listed in prefabs.txt, then a text
	/// file, then a placeholder for art types.
	/// </summary>
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes, string name) { data = bytes; this.name = name; }
		public string text { get { var s = Encoding.UTF8.GetString(data); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
		public override string ToString() => text;
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static Dictionary<string, Spec> prefabs;
		static readonly string[] textExt = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type)
		{
			if (string.IsNullOrEmpty(path)) return null;
			path = path.Replace('\\', '/').Trim('/');
			string key = type.FullName + ":" + path;
			if (cache.TryGetValue(key, out var hit) && hit != null) return hit;
			Object r = null;
			bool any = type == typeof(Object);
			if (any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				var g = Prefab(path);
				r = g == null || any || type == typeof(GameObject) ? g : g.GetComponent(type);
			}
			if (r == null && (any || type == typeof(TextAsset))) r = Text(path);
			// Sprites, textures, materials, audio clips and fonts come back as new blank objects
			// whether or not such an asset exists, where Unity's Load returns null for a missing
			// path.
			if (r == null && !any)
			{
				string last = path.Substring(path.LastIndexOf('/') + 1);
				if (type == typeof(Sprite)) r = Sprite.Placeholder(last);
				else if (type == typeof(Texture2D) || type == typeof(Texture)) r = new Texture2D(4, 4) { name = last };
				else if (type == typeof(Material)) r = new Material((Shader)null) { name = last };
				else if (type == typeof(AudioClip)) r = new AudioClip { name = last };
				else if (type == typeof(Font)) r = new Font(last);
			}
			if (r != null) cache[key] = r;
			return r;
		}

		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
		/// <summary>
		/// Does nothing here, while Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		static TextAsset Text(string path)
		{
			foreach (var ext in textExt)
			{
				var f = FindPath(path + ext, false);
				if (f != null) return new TextAsset(File.ReadAllBytes(f), path.Substring(path.LastIndexOf('/') + 1));
			}
			return null;
		}

		// Resolves a path under Resources, matching each part without regard to case as Unity does.
		static string FindPath(string rel, bool dir)
		{
			string cur = Root;
			if (!Directory.Exists(cur)) return null;
			foreach (var part in rel.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				var next = Path.Combine(cur, part);
				if (!File.Exists(next) && !Directory.Exists(next))
				{
					if (!Directory.Exists(cur)) return null;
					next = Directory.EnumerateFileSystemEntries(cur).FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase));
					if (next == null) return null;
				}
				cur = next;
			}
			return dir ? (Directory.Exists(cur) ? cur : null) : (File.Exists(cur) ? cur : null);
		}

		// prefabs.txt: `path<TAB>Comp,Comp` and optional TAB-separated items (Builder.cs); blank lines and lines starting with # are skipped.
		static Dictionary<string, Spec> Prefabs()
		{
			if (prefabs != null) return prefabs;
			var d = new Dictionary<string, Spec>(StringComparer.OrdinalIgnoreCase);
			var f = Path.Combine(Root, "prefabs.txt");
			if (File.Exists(f))
				foreach (var line in File.ReadAllLines(f))
				{
					int tab = line.IndexOf('\t');
					if (tab < 0 || line.TrimStart().StartsWith("#")) continue;
					d[line.Substring(0, tab).Trim().Trim('/')] = new Spec(line.Substring(tab + 1));
				}
			return prefabs = d;
		}

		static GameObject Prefab(string path) => Prefabs().TryGetValue(path, out var spec) ? Builder.Prefab(path, spec) : null;

		internal static Type FindType(string name)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] ts;
				try { ts = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { ts = e.Types.Where(t => t != null).ToArray(); }
				foreach (var t in ts) if ((t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}
	}
}
