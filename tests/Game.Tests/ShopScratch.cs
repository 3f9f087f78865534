using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// SCRATCH (shops2 helper, to be deleted): runs /tmp/shops2/explore.txt and writes /tmp/shops2/out.txt.
public class ShopScratch : GameTest
{
	[Fact]
	public void Explore()
	{
		if (!File.Exists("/tmp/shops2/explore.txt")) return;
		var w = new StringWriter();
		try
		{
			foreach (var l in File.ReadAllLines("/tmp/shops2/explore.txt"))
			{
				if (l.Trim().Length == 0 || l.StartsWith("//")) continue;
				w.WriteLine("> " + l);
				try
				{
					if (l == "!new") { StartNewGame(); continue; }
					if (l == "!returning")
					{
						PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true;
						PlayerData.Current.exp = 1;
						PlayerData.Save();
						UnityEngine.PlayerPrefs.Save();
						StaticState.Reset();
						Host.Commands.Boot();
						w.Write(Run("frames 1200"));
						continue;
					}
					if (l.StartsWith("!get ")) { w.WriteLine(Show(Path(l.Substring(5).Trim(), out _, out _))); continue; }
					if (l.StartsWith("!set "))
					{
						var p = l.Substring(5).Trim().Split(' ', 2);
						Path(p[0], out object owner, out MemberInfo m);
						Type t = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
						object v = p[1] == "null" ? null : t.IsEnum ? Enum.Parse(t, p[1]) : Convert.ChangeType(p[1], t);
						if (m is FieldInfo f2) f2.SetValue(owner, v); else ((PropertyInfo)m).SetValue(owner, v);
						continue;
					}
					if (l.StartsWith("!pref ")) { var p = l.Split(' '); UnityEngine.PlayerPrefs.SetInt(p[1], int.Parse(p[2])); continue; }
					if (l == "!adready") { UnityEngine.Advertisements.Advertisement.TestReady = true; continue; }
					if (l == "!paid") { Billing.BillingService.TestPurchaseSucceeds = true; continue; }
					w.Write(Run(l));
				}
				catch (Exception e) { w.WriteLine("!! " + e); }
			}
		}
		finally { File.WriteAllText("/tmp/shops2/out.txt", w.ToString()); }
	}

	static string Show(object o) => o is System.Collections.IEnumerable e && !(o is string) ? "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]" : o == null ? "null" : o.ToString();

	// Type.member.member... ; a leading type name is looked up in the game and stand-in assemblies; "Find:Type" = Engine.Find
	static object Path(string path, out object owner, out MemberInfo last)
	{
		var parts = path.Split('.');
		object cur = null; Type t;
		string first = parts[0];
		Type Find(string n) => typeof(PlayerData).Assembly.GetTypes().Concat(typeof(UnityEngine.Engine).Assembly.GetTypes()).First(x => x.Name == n && !x.IsNested || x.FullName == n);
		if (first.StartsWith("Find:")) { t = Find(first.Substring(5)); cur = UnityEngine.Object.FindObjectOfType(t) ?? (object)typeof(UnityEngine.Engine).GetMethod("Find").MakeGenericMethod(t).Invoke(null, null); t = cur.GetType(); }
		else t = Find(first);
		owner = null; last = null;
		for (int i = 1; i < parts.Length; i++)
		{
			owner = cur;
			string name = parts[i]; int idx = -1;
			if (name.EndsWith("]")) { int b = name.IndexOf('['); idx = int.Parse(name.Substring(b + 1, name.Length - b - 2)); name = name.Substring(0, b); }
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
			MemberInfo m = null;
			for (var tt = t; tt != null && m == null; tt = tt.BaseType) m = (MemberInfo)tt.GetField(name, all | BindingFlags.DeclaredOnly) ?? tt.GetProperty(name, all | BindingFlags.DeclaredOnly);
			if (m == null) throw new Exception("no member " + name + " on " + t);
			last = m;
			cur = m is FieldInfo f ? f.GetValue(cur) : ((PropertyInfo)m).GetValue(cur);
			if (idx >= 0) cur = ((System.Collections.IList)cur)[idx];
			t = cur?.GetType() ?? (m is FieldInfo f3 ? f3.FieldType : ((PropertyInfo)m).PropertyType);
		}
		return cur;
	}
}
