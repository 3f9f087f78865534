// Stand-in for MiniJSON's Json class as Facebook's SDK ships it (Facebook.MiniJSON) and as the
// top-level MiniJSON namespace (src/MapsEditor.cs): hands on to Newtonsoft.Json and answers what
// MiniJSON does: Dictionary<string, object>, List<object>, string, long, double, bool or null;
// null for text that is not JSON.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
				{
					var token = JToken.ReadFrom(reader);
					return reader.Read() ? null : Plain(token);
				}
			}
			catch (JsonException) { return null; }
		}

		public static string Serialize(object obj) { return JsonConvert.SerializeObject(obj); }

		static object Plain(JToken t)
		{
			switch (t.Type)
			{
				case JTokenType.Object:
					var d = new Dictionary<string, object>();
					foreach (var p in (JObject)t) d[p.Key] = Plain(p.Value);
					return d;
				case JTokenType.Array:
					var l = new List<object>();
					foreach (var e in (JArray)t) l.Add(Plain(e));
					return l;
				case JTokenType.Integer: var v = ((JValue)t).Value; return v is long ? v : (object)(double)t;
				case JTokenType.Float: return (double)t;
				case JTokenType.Boolean: return (bool)t;
				case JTokenType.Null: case JTokenType.Undefined: return null;
				default: return (string)t;
			}
		}
	}
}

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json) { return Facebook.MiniJSON.Json.Deserialize(json); }
		public static string Serialize(object obj) { return Facebook.MiniJSON.Json.Serialize(obj); }
	}
}
