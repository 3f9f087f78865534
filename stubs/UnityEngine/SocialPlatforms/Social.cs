// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms): the
// default platform is a local one whose user is never signed in; every call answers false.
// A platform stand-in (e.g. Play Games) may be assigned to Social.Active.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}

	// The local platform: never authenticated, so nothing is reported.
	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public bool authenticated { get { return false; } }
			public string id { get { return "local"; } }
			public void Authenticate(Action<bool> callback) { Debug.Log("Social: sign-in unavailable"); if (callback != null) callback(false); }
		}
		readonly User user = new User();
		public ILocalUser localUser { get { return user; } }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social.ReportProgress " + achievementID + " " + progress + ": not signed in");
			if (callback != null) callback(false);
		}
		public void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI: not signed in"); }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static ISocialPlatform active;
		public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}
