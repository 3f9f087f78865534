// Stand-in for the JSON helpers of namespace JSON that src/MissionData.cs imports (a
// Boomlagoon-style JSONObject/JSONArray/JSONValue, and JSONSerialize): they hand on to
// Newtonsoft.Json. JSONObject.Parse answers null for text that is not a JSON object;
// JSONSerialize.Deserialize<T> fills T's public fields and properties by name.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JSON
{
	public class JSONObject
	{
		readonly JObject obj;
		JSONObject(JObject obj) { this.obj = obj; }

		public static JSONObject Parse(string text)
		{
			try { return new JSONObject(JObject.Parse(text)); }
			catch (JsonException) { return null; }
		}

		// The array under key, or null when the key holds no array.
		public JSONArray GetArray(string key)
		{
			var a = obj[key] as JArray;
			return a == null ? null : new JSONArray(a);
		}

		public override string ToString() { return obj.ToString(Formatting.None); }

		internal static JSONObject Wrap(JToken t) { var o = t as JObject; return o == null ? null : new JSONObject(o); }
	}

	public class JSONArray
	{
		readonly JArray array;
		internal JSONArray(JArray array) { this.array = array; }
		public int Length { get { return array.Count; } }
		public JSONValue this[int index] { get { return new JSONValue(array[index]); } }
		public override string ToString() { return array.ToString(Formatting.None); }
	}

	public class JSONValue
	{
		readonly JToken token;
		internal JSONValue(JToken token) { this.token = token; }
		public JSONObject Obj { get { return JSONObject.Wrap(token); } }
		public override string ToString() { return token.ToString(Formatting.None); }
	}

	public static class JSONSerialize
	{
		public static T Deserialize<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
	}
}
