// Stand-in for the Facebook SDK for Unity (Facebook.Unity): plain, not signed in. FB.Init
// succeeds and calls back; IsLoggedIn is false and CurrentAccessToken null. LogIn* answers a
// cancelled result, API (Graph) calls answer a result with an Error, FeedShare and AppRequest
// answer cancelled ({"cancelled":true}); ActivateApp does nothing. Callbacks are called at once.
// Test hook: FB.TestLogIn signs a user in (only a test's own call does): IsLoggedIn is true and
// CurrentAccessToken holds the given permissions until LogOut; the answers above stay the same.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}
	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { Texture2D Texture { get; } }
	public interface IShareResult : IResult { }
	public interface IAppRequestResult : IResult { }

	internal sealed class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
	{
		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		/// <summary>
		/// Always null here, while the SDK fills it for image responses.
		/// </summary>
		public Texture2D Texture { get { return null; } }

		public static Result Cancel() { return new Result { RawResult = "{\"cancelled\":true}", Cancelled = true, ResultDictionary = new Dictionary<string, object> { { "cancelled", true } } }; }
		public static Result Fail(string error) { return new Result { Error = error, RawResult = "", ResultDictionary = new Dictionary<string, object>() }; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		internal AccessToken(string userId, IEnumerable<string> permissions) { TokenString = "test-token-" + userId; UserId = userId; Permissions = permissions; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		internal static void TestLogIn(string userId, params string[] permissions) { AccessToken.CurrentAccessToken = new AccessToken(userId, permissions); }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			// onHideUnity and authResponse are never used in this stub.
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>
		/// Does nothing here, while the SDK's ActivateApp logs an app-activation event.
		/// </summary>
		public static void ActivateApp() { }
		public static void LogOut() { AccessToken.CurrentAccessToken = null; }

		/// <summary>
		/// The permissions are ignored here, while the SDK asks the user for them during log-in.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(callback); }
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(callback); }

		static void LogIn(FacebookDelegate<ILoginResult> callback)
		{
			Debug.Log("FB: log-in cancelled (no Facebook here)");
			if (callback != null) callback(Result.Cancel());
		}

		/// <summary>
		/// formData is ignored here, while the SDK sends it with the Graph request.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{ if (callback != null) callback(Result.Fail("FB " + method + " " + query + ": not logged in")); }

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{ API(query, method, callback, (IDictionary<string, string>)null); }

		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
			Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			Debug.Log("FB: feed share cancelled (no Facebook here): " + link);
			if (callback != null) callback(Result.Cancel());
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Debug.Log("FB: app request cancelled (no Facebook here): " + message);
			if (callback != null) callback(Result.Cancel());
		}
	}
}
