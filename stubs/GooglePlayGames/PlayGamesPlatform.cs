// Stand-in for Google Play Games for Unity (GooglePlayGames, .BasicApi, .BasicApi.SavedGame):
// plain, never signed in. Activate makes it Social.Active; its local user is not authenticated
// and Authenticate answers false; achievements report false; every saved-game call answers
// SavedGameRequestStatus.AuthenticationError. Only a test's own call may set SignInSucceeds: the
// next Authenticate then signs in, and achievement progress is printed and kept in Reported.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }
		/// <summary>
		/// Always an empty string in this stub, even after sign-in; the real local user gives the
		/// signed-in player's id.
		/// </summary>
		public string id { get { return ""; } }
		public void Authenticate(Action<bool> callback)
		{
			// No sign-in flow runs here: the result is simply SignInSucceeds, whereas the real
			// platform asks Google Play Games to sign the player in.
			authenticated = PlayGamesPlatform.SignInSucceeds;
			Debug.Log(authenticated ? "PlayGames: signed in" : "PlayGames: sign-in unavailable");
			if (callback != null) callback(authenticated);
		}
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		public static bool DebugLogEnabled { get; set; }
		internal static bool SignInSucceeds;
		public static readonly Dictionary<string, double> Reported = new Dictionary<string, double>();
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		readonly ISavedGameClient savedGame = new SavedGameClient();
		public ILocalUser localUser { get { return user; } }
		public ISavedGameClient SavedGame { get { return savedGame; } }

		/// <summary>
		/// The configuration is ignored here, so EnableSavedGames has no effect; the real call
		/// builds its client from it.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated)
			{
				Reported[achievementID] = progress;
				Debug.Log("PlayGames: achievement " + achievementID + " progress " + progress);
			}
			if (callback != null) callback(user.authenticated);
		}
		public void ShowAchievementsUI() { Debug.Log(user.authenticated ? "PlayGames: achievements UI shown" : "PlayGames: achievements UI unavailable (not signed in)"); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

	public class PlayGamesClientConfiguration
	{
		public bool EnableSavedGames { get; private set; }

		public class Builder
		{
			bool savedGames;
			public Builder EnableSavedGames() { savedGames = true; return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { EnableSavedGames = savedGames }; }
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }
	public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged }

	public interface ISavedGameMetadata { }

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
	}

	internal class SavedGameClient : ISavedGameClient
	{
		/// <summary>
		/// Each saved-game call below answers this status at once, with no data and whatever its
		/// arguments, where the real client goes to the saved-games service.
		/// </summary>
		const SavedGameRequestStatus NotSignedIn = SavedGameRequestStatus.AuthenticationError;
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) { callback(NotSignedIn, null); }
		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) { callback(NotSignedIn, metadata); }
		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback) { completedCallback(NotSignedIn, null); }
	}

	public struct SavedGameMetadataUpdate
	{
		public string UpdatedDescription { get; private set; }
		public TimeSpan? UpdatedPlayedTime { get; private set; }

		public struct Builder
		{
			string description; TimeSpan? playedTime;
			public Builder WithUpdatedDescription(string description) { this.description = description; return this; }
			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { playedTime = newPlayedTime; return this; }
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { UpdatedDescription = description, UpdatedPlayedTime = playedTime }; }
		}
	}
}
