// Stand-in for the GetSocial SDK (GetSocialSdk.Core, .Ui, .Chat): plain. Init succeeds; the
// user stays anonymous and identities can't be added (error callback); unread counts are 0;
// a view's Show prints, calls the window-open listener and answers true (CloseView calls the
// close listener); PostActivity answers failure. Display name and avatar are only recorded.
using System;
using GetSocialSdk.Ui;
using UnityEngine;

namespace GetSocialSdk.Core
{
	public interface IPlugin { }
	public class FacebookInvitePlugin : IPlugin { }
	public class FacebookMessengerInvitePlugin : IPlugin { }

	public class User
	{
		public string DisplayName { get; internal set; }
		public string AvatarUrl { get; internal set; }
	}

	public class UserIdentity
	{
		public string Provider { get; private set; }
		public string AccessToken { get; private set; }
		public static UserIdentity CreateFacebookIdentity(string accessToken) { return new UserIdentity { Provider = "facebook", AccessToken = accessToken }; }
	}

	public class CurrentUser : User
	{
		public enum AddIdentityResult { SuccessfullyAddedIdentity, SuccessfullySwitchedUser }
		public enum AddIdentityConflictResolutionStrategy { Current, Remote }
		public delegate void OnAddIdentityConflictDelegate(User currentUser, User remoteUser, Action<AddIdentityConflictResolutionStrategy> resolve);

		public bool IsAnonymous { get { return true; } }

		/// <summary>
		/// Only onFailure is called, so onComplete and onConflict never run in this stub, while
		/// GetSocial calls them when an identity is added or clashes with another user.
		/// </summary>
		public void AddUserIdentity(UserIdentity identity, Action<AddIdentityResult> onComplete, Action<string> onFailure, OnAddIdentityConflictDelegate onConflict)
		{
			if (onFailure != null) onFailure("GetSocial: identities can't be added here");
		}

		public void SetDisplayName(string displayName, Action onSuccess, Action<string> onFailure) { DisplayName = displayName; if (onSuccess != null) onSuccess(); }
		public void SetAvatarUrl(string avatarUrl, Action onSuccess, Action<string> onFailure) { AvatarUrl = avatarUrl; if (onSuccess != null) onSuccess(); }
	}

	public class GetSocial
	{
		public enum ContentSource { Activity, Comment, PrivateChat }
		public enum UserPerformedAction { PostActivity, PostComment, LikeActivity, LikeComment, SendPrivateChatMessage }
		public delegate void OnUserPerformedAction(UserPerformedAction action, Action<bool> finalize);

		static GetSocial instance;
		public static GetSocial Instance { get { return instance ?? (instance = new GetSocial()); } }

		readonly CurrentUser user = new CurrentUser();
		internal Action onWindowOpen, onWindowClose;
		public bool IsInitialized { get; private set; }
		public CurrentUser CurrentUser { get { return user; } }
		public int UnreadNotificationsCount { get { return 0; } }

		public void Init(string key, Action onSuccess = null, Action<string> onFailure = null)
		{
			IsInitialized = true;
			if (onSuccess != null) onSuccess();
		}

		/// <summary>
		/// These setters keep nothing, so the language, plugins and listeners given never take
		/// effect or get called, unlike in GetSocial, which registers them.
		/// </summary>
		public void SetLanguage(string languageCode) { }
		public void RegisterPlugin(string providerId, IPlugin plugin) { }
		public void SetOnUserPerformedActionListener(OnUserPerformedAction listener) { }
		public void SetOnActivityActionClickListener(Action<string> listener) { }
		public void SetOnUserGeneratedContentListener(Func<ContentSource, string, string> listener) { }
		public void SetOnUnreadNotificationsCountChangeListener(Action<int> listener) { }
		public void SetOnWindowStateChangeListener(Action onOpen, Action onClose) { onWindowOpen = onOpen; onWindowClose = onClose; }

		public void CloseView(bool animated = true) { if (onWindowClose != null) onWindowClose(); }

		/// <summary>
		/// The text, image, tags and other arguments are ignored and onSuccess never runs, while
		/// GetSocial posts the activity.
		/// </summary>
		public void PostActivity(string text, byte[] image, string buttonText, string actionId, string[] tags, Action<string> onSuccess, Action onFailure)
		{
			Debug.Log("GetSocial: post failed (not signed in)");
			if (onFailure != null) onFailure();
		}

		public ViewBuilder CreateActivitiesView() { return new ViewBuilder(this, "activities"); }
		public ViewBuilder CreateNotificationsView() { return new ViewBuilder(this, "notifications"); }
		public ViewBuilder CreateSmartInviteView() { return new ViewBuilder(this, "smart invites"); }
	}
}

namespace GetSocialSdk.Ui
{
	public class ViewBuilder
	{
		readonly Core.GetSocial owner;
		readonly string kind;
		string title;
		internal ViewBuilder(Core.GetSocial owner, string kind) { this.owner = owner; this.kind = kind; }

		public ViewBuilder SetTitle(string title) { this.title = title; return this; }

		public bool Show()
		{
			Debug.Log("GetSocial: " + kind + " view shown" + (string.IsNullOrEmpty(title) ? "" : ": " + title));
			if (owner.onWindowOpen != null) owner.onWindowOpen();
			return true;
		}
	}
}

namespace GetSocialSdk.Chat
{
	public class GetSocialChat
	{
		static GetSocialChat instance;
		public static GetSocialChat Instance { get { return instance ?? (instance = new GetSocialChat()); } }
		public int UnreadConversationsCount { get { return 0; } }
		/// <summary>
		/// The listener is not kept, so it is never called, while GetSocial calls it when the count
		/// changes.
		/// </summary>
		public void SetOnUnreadConversationsCountChangeListener(Action<int> listener) { }
	}
}
