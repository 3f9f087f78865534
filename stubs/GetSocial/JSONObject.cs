// Stand-in for the JSONObject that src/FBSocialProvider.cs reads (the common Unity JSONObject
// API: new JSONObject(text), HasField, this[key], b, str, list). It is placed in GetSocialSdk.Core,
// a namespace that file imports, because a global JSONObject would shadow the JSON.JSONObject
// that src/MissionData.cs takes from `using JSON;`. Hands on to Newtonsoft.Json; text that is not
// JSON gives an empty node.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GetSocialSdk.Core
{
	public class JSONObject
	{
		readonly JToken token;

		public JSONObject(string text)
		{
			try { token = string.IsNullOrEmpty(text) ? null : JToken.Parse(text); }
			catch (JsonException) { token = null; }
		}
		JSONObject(JToken token) { this.token = token; }

		public bool HasField(string name) { var o = token as JObject; return o != null && o[name] != null; }

		public JSONObject this[string name] { get { var o = token as JObject; return o != null && o[name] != null ? new JSONObject(o[name]) : null; } }

		public bool b { get { return token != null && token.Type == JTokenType.Boolean && (bool)token; } }

		public string str { get { return token != null && token.Type == JTokenType.String ? (string)token : null; } }

		// The elements of an array node (empty otherwise).
		public List<JSONObject> list
		{
			get
			{
				var l = new List<JSONObject>();
				var a = token as JArray;
				if (a != null) foreach (var t in a) l.Add(new JSONObject(t));
				return l;
			}
		}

		public override string ToString() { return token == null ? "null" : token.ToString(Formatting.None); }
	}
}
