// Stand-in for the phone's native alert box (PlatformDialog): headless there is nobody to answer it,
// so the alert is printed ("[PlatformDialog] title: message [button]") and its first, positive button
// counts as pressed at once: the submit callback runs; cancel runs only when there is no submit callback.
using System;
using UnityEngine;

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
