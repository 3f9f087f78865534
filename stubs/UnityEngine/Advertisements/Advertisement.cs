// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): no ad is ever ready and Show answers
// ShowResult.Failed. Only a test may set Advertisement.TestReady (off by default); then IsReady is
// true and Show answers Advertisement.TestResult.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		internal static bool TestReady;
		internal static ShowResult TestResult = ShowResult.Finished;
		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode = false)
		{
			isInitialized = true;
			Debug.Log("Advertisement.Initialize " + gameId + (testMode ? " (test mode)" : ""));
		}

		public static bool IsReady(string placementId = null) { return TestReady; }

		public static void Show(string placementId = null, ShowOptions options = null)
		{
			ShowResult result = IsReady(placementId) ? TestResult : ShowResult.Failed;
			Debug.Log("Advertisement.Show " + placementId + ": " + result);
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}
