// Base of every test: a fresh engine, fresh static state, no LANG and an empty temporary GAME_DATA_DIR, booted
// on State_Init through the host's own command code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string DataDir;

	protected GameTest()
	{
		DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Environment.SetEnvironmentVariable("LANG", null);   // an English device unless a test sets LANG
		StaticState.Reset();
		Host.Commands.Boot();
	}

	protected string Run(params string[] lines)
	{
		return string.Concat(lines.Select(Host.Commands.Run));
	}

	// First launch: the splash's New Game, through loading, into the garden scene.
	protected void StartNewGame()
	{
		Run("frames 300", "tap newGame", "frames 900");
	}

	// The app is closed (paused first: the game saves) and started again on the same data folder, as a new process would; then these lines run.
	protected string Relaunch(params string[] lines) => Relaunch(null, lines);

	// The same, with whileClosed changing the files (or GAME_DATA_DIR) between the close and the start.
	protected string Relaunch(Action whileClosed, params string[] lines)
	{
		Run("quit");
		whileClosed?.Invoke();
		StaticState.Reset();
		Host.Commands.Boot();
		return Run(lines);
	}

	protected void RunUntil(Func<bool> done, int max = 600)
	{
		for (int i = 0; i < max && !done(); i++) Run("frames 1");
		Assert.True(done());
	}

	protected string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

	protected static PlayerData P => PlayerData.Current;

	// A new game whose first tutorial is over and today's daily reward taken, its save changed by setup, relaunched on the same data
	// folder: the garden at the bus stop. atBoot runs on each launch before its first frame.
	protected void ReturningGame(Action<PlayerData> setup = null, Action atBoot = null)
	{
		atBoot?.Invoke();
		StartNewGame();
		P.HaveShowFirstTimesSimulationTutorial = true;
		P.DailyRewardTime = GameUtils.getTomorrowTimeSecond();
		setup?.Invoke(P);
		PlayerData.Save();
		Relaunch();
		atBoot?.Invoke();
		Run("frames 600");
		Assert.Equal("State_Simulation", Scene);
	}

	// A cat of the save: in the inventory, or in a garden.
	protected static MeowProperties Cat(PlayerData p, MeowSkin skin, int garden = -1, int level = 1, int exp = 0)
	{
		var cat = new MeowProperties(skin) { gardenIndex = Math.Max(garden, 0), level = level, exp = exp };
		if (garden < 0) p.cats.Add(cat);
		else (p.gardens[garden].catList ??= new Dictionary<int, MeowProperties>())[cat.id] = cat;
		return cat;
	}

	// A language file's texts by key.
	protected static Dictionary<string, string> Texts(string code) => Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(
		File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", code + ".txt")));

	protected static MeowBehaviour Meow(MeowProperties cat) => UnityEngine.Object.FindObjectsOfType<MeowBehaviour>().Single(m => m.meowProperties.id == cat.id);

	protected static T Live<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	public void Dispose()
	{
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}
}

// Puts every static field of the game and the stand-ins back as it was before the first test ran,
// as a new process would have it.
static class StaticState
{
	static List<(FieldInfo Field, object Value, object[] Items)> saved;

	public static void Reset()
	{
		if (saved == null)
		{
			saved = new List<(FieldInfo, object, object[])>();
			foreach (Type t in Types())
			{
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral) continue;
					object v = f.GetValue(null);
					saved.Add((f, v, v is ICollection c && !(v is Array) ? c.Cast<object>().ToArray() : null));
				}
			}
			return;
		}
		foreach (var (f, v, items) in saved)
		{
			object value = v;
			if (items != null)
			{
				if (f.IsInitOnly) value = f.GetValue(null);
				else value = Activator.CreateInstance(v.GetType(), true);
				Refill(value, items);
			}
			else if (v is Array a) value = a.Clone();
			if (!f.IsInitOnly) f.SetValue(null, value);
		}
	}

	static void Refill(object collection, object[] items)
	{
		if (collection is IDictionary d)
		{
			d.Clear();
			foreach (DictionaryEntry e in items.Cast<object>().Select(AsEntry)) d[e.Key] = e.Value;
		}
		else if (collection is IList l)
		{
			l.Clear();
			foreach (object i in items) l.Add(i);
		}
		else
		{
			MethodInfo clear = collection.GetType().GetMethod("Clear"), add = collection.GetType().GetMethod("Add");
			clear?.Invoke(collection, null);
			if (add != null) foreach (object i in items) add.Invoke(collection, new[] { i });
		}
	}

	static DictionaryEntry AsEntry(object pair)
	{
		if (pair is DictionaryEntry e) return e;
		Type t = pair.GetType();
		return new DictionaryEntry(t.GetProperty("Key").GetValue(pair), t.GetProperty("Value").GetValue(pair));
	}

	// Every type of the game and the stand-ins, plus the game's generic singletons closed over each game type.
	static IEnumerable<Type> Types()
	{
		Assembly game = typeof(PlayerData).Assembly, stubs = typeof(UnityEngine.Engine).Assembly;
		Type[] gameTypes = game.GetTypes(), all = gameTypes.Concat(stubs.GetTypes()).ToArray();
		foreach (Type t in all)
		{
			if (!t.ContainsGenericParameters) yield return t;
		}
		foreach (Type g in gameTypes.Where(t => t.IsGenericTypeDefinition && t.GetGenericArguments().Length == 1
			&& t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(f => !f.IsLiteral)))
		{
			foreach (Type arg in gameTypes.Where(t => !t.ContainsGenericParameters && !t.IsNested && !t.IsStatic()))
			{
				Type closed = null;
				try { closed = g.MakeGenericType(arg); } catch (ArgumentException) { }
				if (closed != null) yield return closed;
			}
		}
	}

	static bool IsStatic(this Type t) => t.IsAbstract && t.IsSealed;
}
