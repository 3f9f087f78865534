using System;
using UnityEngine;

/// <summary>
/// The phone's own alert box. Headless there is nobody to answer it: the alert is printed
/// ("[PlatformDialog] title: message [button]") and its first, positive button counts as pressed
/// at once, so the submit callback runs; cancel runs only when there is no submit callback.
/// </summary>
public static class PlatformDialog
{
	public enum Type
	{
		SubmitOnly,
		OKCancel,
	}

	private static string buttonLabel = "OK";

	public static void SetButtonLabel(string label)
	{
		buttonLabel = label;
	}

	public static void Show(string title, string message, Type type, Action submit, Action cancel = null)
	{
		Debug.Log("[PlatformDialog] " + title + ": " + message + " [" + buttonLabel + "]");
		if (submit != null)
		{
			submit();
		}
		else if (cancel != null)
		{
			cancel();
		}
	}
}
