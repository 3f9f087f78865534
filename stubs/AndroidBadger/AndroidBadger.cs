// Stand-in for the Android launcher-badge plugin (a device part): no launcher here, the number is kept and printed.
using UnityEngine;

/// <summary>
/// The number badge on the app's icon. Headless there is no launcher: the number is kept in
/// BadgeNumber and printed.
/// </summary>
public static class AndroidBadger
{
	public static int BadgeNumber;

	public static void SetBadgeNumber(int number)
	{
		BadgeNumber = number;
		Debug.Log("[AndroidBadger] badge " + number);
	}
}
