// Stand-in for the deltaDNA analytics SDK (namespace DeltaDNA): plain, no network. RecordEvent
// prints `DDNA event <name> <json params>` and keeps (name, json) in DDNA.RecordedEvents (tests
// may read and clear it). RequestEngagement prints `DDNA engagement <decision point> <json params>`
// and answers at once with an empty response (no "parameters"); SetEngagementResponse (the host's `call`, as the campaign server would)
// gives a decision point the response its later engagements get (JSON text, as the service sends
// it). StartSDK keeps a user id (PlayerPrefs "DDSDK_USER_ID", a new GUID at first).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace DeltaDNA
{
	public class Params
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Params AddParam(string key, object value) { values[key] = value; return this; }

		// The values as plain dictionaries and lists, ready for JSON.
		public Dictionary<string, object> AsDictionary()
		{
			var d = new Dictionary<string, object>();
			foreach (var p in values) d[p.Key] = p.Value is Params ? ((Params)p.Value).AsDictionary() : p.Value;
			return d;
		}
	}

	public class GameEvent<T> where T : GameEvent<T>
	{
		public string Name { get; private set; }
		public Params parameters { get; private set; }
		public GameEvent(string name) { Name = name; parameters = new Params(); }
		public T AddParam(string key, object value) { parameters.AddParam(key, value); return (T)this; }
	}

	public class GameEvent : GameEvent<GameEvent>
	{
		public GameEvent(string name) : base(name) { }
	}

	public class Product : Params
	{
		readonly List<object> items = new List<object>();

		public Product SetRealCurrency(string type, int amount)
		{
			AddParam("realCurrency", new Dictionary<string, object> { { "realCurrencyType", type }, { "realCurrencyAmount", amount } });
			return this;
		}

		public Product AddItem(string name, string type, int amount)
		{
			items.Add(new Dictionary<string, object> { { "item", new Dictionary<string, object> { { "itemName", name }, { "itemType", type }, { "itemAmount", amount } } } });
			AddParam("items", items);
			return this;
		}
	}

	public class Transaction : GameEvent<Transaction>
	{
		public Transaction(string name, string type, Product productsReceived, Product productsSpent) : base("transaction")
		{
			AddParam("transactionName", name).AddParam("transactionType", type)
				.AddParam("productsReceived", productsReceived).AddParam("productsSpent", productsSpent);
		}

		public Transaction SetServer(string server) { return AddParam("transactionServer", server); }
		public Transaction SetReceipt(string receipt) { return AddParam("transactionReceipt", receipt); }
	}

	public class Engagement
	{
		public string DecisionPoint { get; private set; }
		public Params parameters { get; private set; }
		public Engagement(string decisionPoint) { DecisionPoint = decisionPoint; parameters = new Params(); }
		public Engagement AddParam(string key, object value) { parameters.AddParam(key, value); return this; }
	}

	public class DDNA
	{
		static DDNA instance;
		public static DDNA Instance { get { return instance ?? (instance = new DDNA()); } }
		public static readonly List<(string Name, string Json)> RecordedEvents = new List<(string Name, string Json)>();

		public string ClientVersion { get; set; }
		public bool HasStarted { get; private set; }
		public string UserID { get; private set; }

		public void StartSDK(string envKey, string collectURL, string engageURL) { StartSDK(envKey, collectURL, engageURL, null); }

		public void StartSDK(string envKey, string collectURL, string engageURL, string userID)
		{
			if (string.IsNullOrEmpty(userID)) userID = PlayerPrefs.GetString("DDSDK_USER_ID", "");
			if (string.IsNullOrEmpty(userID)) userID = Guid.NewGuid().ToString();
			PlayerPrefs.SetString("DDSDK_USER_ID", userID);
			UserID = userID;
			HasStarted = true;
		}

		public void RecordEvent<T>(T gameEvent) where T : GameEvent<T>
		{
			string json = JsonConvert.SerializeObject(gameEvent.parameters.AsDictionary());
			Debug.Log("DDNA event " + gameEvent.Name + " " + json);
			RecordedEvents.Add((gameEvent.Name, json));
		}

		static readonly Dictionary<string, string> responses = new Dictionary<string, string>();

		// Later engagements at decisionPoint answer this JSON object (null: empty again).
		public void SetEngagementResponse(string decisionPoint, string json)
		{
			if (json == null) responses.Remove(decisionPoint); else responses[decisionPoint] = json;
		}

		public void RequestEngagement(Engagement engagement, Action<Dictionary<string, object>> callback)
		{
			string point = engagement == null ? "" : engagement.DecisionPoint, json;
			Debug.Log("DDNA engagement " + point + " " + (engagement == null ? "{}" : JsonConvert.SerializeObject(engagement.parameters.AsDictionary())));
			var response = responses.TryGetValue(point, out json) ? Facebook.MiniJSON.Json.Deserialize(json) as Dictionary<string, object> : null;
			if (callback != null) callback(response ?? new Dictionary<string, object>());
		}
	}
}
