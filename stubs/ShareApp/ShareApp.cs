// Stand-in for the device's share sheet and social apps (the native share plugin behind ShareApp): no
// device here, every call prints what it would share or open. A social app counts as installed while
// it is listed in InstalledApps (all three at start; only a test may remove one). The native share
// sheet is always there.
using System.Collections.Generic;
using UnityEngine;

public static class ShareApp
{
	public enum ShareAppProvider
	{
		NATIVE,
		FACEBOOK,
		TWITTER,
		INSTAGRAM
	}

	public const string FACEBOOK_FANPAGE_URL = "http://www.game-site.example/facebook";

	internal static readonly List<ShareAppProvider> InstalledApps = new List<ShareAppProvider>
	{
		ShareAppProvider.FACEBOOK,
		ShareAppProvider.TWITTER,
		ShareAppProvider.INSTAGRAM
	};

	public static bool IsFacebookAppInstalled()
	{
		return InstalledApps.Contains(ShareAppProvider.FACEBOOK);
	}

	public static bool IsTwitterAppInstalled()
	{
		return InstalledApps.Contains(ShareAppProvider.TWITTER);
	}

	public static bool IsInstagramAppInstalled()
	{
		return InstalledApps.Contains(ShareAppProvider.INSTAGRAM);
	}

	public static void OpenFanpageFacebook()
	{
		Application.OpenURL(FACEBOOK_FANPAGE_URL);
	}

	/// <summary>
	/// Hands the text and the saved picture (imagePath, may be empty) to the chosen app. textOnly
	/// leaves the picture out; showChooser lets the player pick the app from the share sheet.
	/// </summary>
	public static void Share(ShareAppProvider provider, string title, string message, string imagePath, string url = "", bool textOnly = false, bool showChooser = false)
	{
		Debug.Log(string.Format("[ShareApp] share to {0}{1}: title \"{2}\", message \"{3}\", image \"{4}\", url \"{5}\"",
			provider, showChooser ? " (chooser)" : string.Empty, title, message, textOnly ? string.Empty : imagePath, url));
	}
}
