// Stand-in for Unity's UnityEngine.Application, Debug, SystemInfo, Screen, JsonUtility and AndroidJavaObject/Class (engine stand-in): a headless Android-like player whose language is the machine's LANG; what would reach the OS is printed (the activity's moveTaskToBack also pauses the app).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				// Taken from GAME_DATA_DIR, else a data folder beside the program, and the folder
				// is created on each read; Unity gives a fixed per-platform application folder
				// instead.
				var d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(d)) d = Path.Combine(AppContext.BaseDirectory, "data");
				Directory.CreateDirectory(d);
				return d;
			}
		}
		public static bool isEditor => false;
		public static string version => "1.0";
		public static string identifier => "com.company.game";
		public static string bundleIdentifier => identifier;
		// The device's language is the machine's LANG: fr_FR.UTF-8 -> French, zh_TW -> ChineseTraditional; C, POSIX or none -> English.
		static readonly string[] languageCodes = { "af", "ar", "eu", "be", "bg", "ca", "zh", "cs", "da", "nl", "en", "et", "fo", "fi", "fr", "de", "el", "he", "hu", "is",
			"id", "it", "ja", "ko", "lv", "lt", "no", "pl", "pt", "ro", "ru", "sh", "sk", "sl", "es", "sv", "th", "tr", "uk", "vi" };
		public static SystemLanguage systemLanguage
		{
			get
			{
				var lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				var code = lang.Split('_', '.', '@')[0].ToLowerInvariant();
				if (code == "" || code == "c" || code == "posix") return SystemLanguage.English;
				if (code == "zh") return lang.Contains("_TW") || lang.Contains("_HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				int i = Array.IndexOf(languageCodes, code);
				return i < 0 ? SystemLanguage.Unknown : (SystemLanguage)i;
			}
		}
		public static NetworkReachability internetReachability => Engine.Reachability;
		public static int targetFrameRate { get; set; } = -1;
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
		/// <summary>
		/// Here it prints, saves PlayerPrefs and sets Engine.QuitRequested instead of closing the
		/// player as Unity does.
		/// </summary>
		public static void Quit() { Console.WriteLine("Application.Quit"); PlayerPrefs.Save(); Engine.QuitRequested = true; }
	}

	public static class Debug
	{
		static string Line(object m) => (m == null ? "Null" : m.ToString()).Replace("\r\n", " | ").Replace('\n', ' ').Replace('\r', ' ');
		public static void Log(object message) => Console.WriteLine(Line(message));
		public static void Log(object message, Object context) => Log(message);
		public static void LogError(object message) { var s = Line(message); Engine.Errors.Add(s); Console.WriteLine("Error: " + s); }
		public static void LogException(Exception e)
		{
			// The first frame, and the first frame in game code when the first is in a stand-in.
			var frames = (e.StackTrace ?? "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
			var at = string.Join(" <- ", frames.Take(1).Concat(frames.Skip(1).Where(l => !l.Contains("/stubs/") && frames[0].Contains("/stubs/")).Take(1)));
			var s = e.GetType().Name + ": " + Line(e.Message) + " " + at;
			Engine.Errors.Add(s);
			Console.WriteLine("Exception: " + s);
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// An MD5 hex of the data path, so it changes with GAME_DATA_DIR; Unity's identifies the
		/// device instead.
		/// </summary>
		public static string deviceUniqueIdentifier => BitConverter.ToString(MD5.HashData(Encoding.UTF8.GetBytes(Application.persistentDataPath))).Replace("-", "").ToLowerInvariant();
		public static UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType => UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1080x1920 portrait size; Unity reports the real display.
		/// </summary>
		public static int width => 1080;
		public static int height => 1920;
	}

	public static class JsonUtility
	{
		// Unity's JsonUtility writes public and [SerializeField] fields, never properties.
		sealed class Fields : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type t)
			{
				var l = new List<MemberInfo>();
				for (var x = t; x != null && x != typeof(object); x = x.BaseType)
					foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.Name.Contains('<') && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) l.Add(f);
				return l;
			}
			protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms) { var p = base.CreateProperty(m, ms); p.Readable = p.Writable = true; return p; }
		}
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new Fields(), ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);
	}

	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		static string Args(object[] a) => string.Join(", ", a.Select(x => x?.ToString() ?? "null"));
		public void Call(string method, params object[] args)
		{
			Console.WriteLine("AndroidJava " + className + "." + method + "(" + Args(args) + ")");
			// The activity goes to the background: the player pauses the app, as on a phone.
			if (method == "moveTaskToBack") Engine.SendToAll("OnApplicationPause", true);
		}
		/// <summary>
		/// Nothing reaches Java: a result type derived from AndroidJavaObject comes back as a new
		/// instance named after the call, and any other type as its default, unlike Unity.
		/// </summary>
		public T Call<T>(string method, params object[] args) { Call(method, args); return New<T>(className + "." + method + "()"); }
		public T GetStatic<T>(string field) => New<T>(className + "." + field);
		static T New<T>(string name) => typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)Activator.CreateInstance(typeof(T), name, new object[0]) : default;
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}

namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType { OpenGL2 = 0, Direct3D9 = 1, Direct3D11 = 2, Null = 4, OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, Vulkan = 21 }
}
