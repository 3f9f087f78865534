using System;
using UnityEngine;

/// <summary>
/// Opens the device's mail app with a feedback message to the game's support address, the game
/// version and the player's and device's ids already filled in.
/// </summary>
public static class MailHelper
{
	public const string FEEDBACK_ADDRESS = "support@game-site.example";

	public static void SendMailFeedback()
	{
		string subject = "Feedback " + Version.strVersionNumber + " (" + Version.strBuildNumber + ")";
		string body = "\n\n----\nPlayer: " + PlayerPrefs.GetString("IDPlayer", string.Empty)
			+ "\nDevice: " + SystemInfo.deviceUniqueIdentifier;
		Application.OpenURL("mailto:" + FEEDBACK_ADDRESS + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body));
	}
}
