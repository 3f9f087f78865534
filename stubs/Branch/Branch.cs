// Stand-in for the Branch deep-link SDK (global Branch, BranchUniversalObject,
// BranchLinkProperties): plain. initSession answers at once with no link (empty metadata, no
// error). Branch.TestLink(query) hands a deep link's parameters in (the host's `call`, as the phone would): it becomes
// the latest referring object and is answered to the registered initSession callback, or to the
// next initSession when none is registered yet (or its owner was destroyed).
using System.Collections.Generic;
using UnityEngine;

public delegate void BranchCallbackWithBranchUniversalObject(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string error);

public class BranchUniversalObject
{
	public Dictionary<string, string> metadata = new Dictionary<string, string>();
}

public class BranchLinkProperties
{
	public List<string> tags = new List<string>();
}

public static class Branch
{
	static BranchCallbackWithBranchUniversalObject callback;
	static BranchUniversalObject latest = new BranchUniversalObject(), pending;

	public static void setDebug() { Debug.Log("Branch: debug mode"); }

	public static void initSession(BranchCallbackWithBranchUniversalObject callback)
	{
		Branch.callback = callback;
		if (pending != null) { latest = pending; pending = null; }
		else latest = new BranchUniversalObject();
		if (callback != null) callback(latest, new BranchLinkProperties(), null);
	}

	public static BranchUniversalObject getLatestReferringBranchUniversalObject() { return latest; }

	// A link with these parameters (e.g. "+clicked_branch_link": true, "~id": "x")
	// opened the app; values become metadata strings as Branch gives them.
	// The same from a query text "key=value&key=value".
	public static void TestLink(string query)
	{
		var parameters = new Dictionary<string, object>();
		foreach (var pair in (query ?? "").Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0) parameters[pair.Substring(0, eq)] = pair.Substring(eq + 1);
		}
		TestLink(parameters);
	}

	internal static void TestLink(Dictionary<string, object> parameters)
	{
		var link = new BranchUniversalObject();
		foreach (var p in parameters) link.metadata[p.Key] = p.Value == null ? "" : p.Value.ToString();
		var owner = callback == null ? null : callback.Target as Object;
		if (callback == null || (callback.Target is Object && owner == null)) { pending = link; return; } // none yet, or its owner is destroyed
		latest = link;
		callback(latest, new BranchLinkProperties(), null);
	}
}
