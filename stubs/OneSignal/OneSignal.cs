// Stand-in for the OneSignal push SDK (global OneSignal): plain. The StartInit(...).Settings(...)
// .InFocusDisplaying(...).EndInit() chain keeps its settings and prints that push is off;
// no notification ever arrives.
using System.Collections.Generic;
using UnityEngine;

public class OneSignal
{
	public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

	public class UnityBuilder
	{
		public string appID, googleProjectNumber;
		public Dictionary<string, bool> iOSSettings;
		public OSInFocusDisplayOption displayOption = OSInFocusDisplayOption.InAppAlert;

		public UnityBuilder Settings(Dictionary<string, bool> settings) { iOSSettings = settings; return this; }
		public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display) { displayOption = display; return this; }
		public void EndInit() { Debug.Log("OneSignal: initialised for " + appID + " (no push here)"); }
	}

	public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
	{
		return new UnityBuilder { appID = appID, googleProjectNumber = googleProjectNumber };
	}
}
