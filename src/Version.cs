public static class Version
{
	// Mostly for marketing campaign, indicate new features for the game. Use a number then a point then a number, i.e "1.60".
	public static string strVersionNumber = "2.7";

	// Keep track of every build we have uploaded. Use the date of the build following by a number i.e "17062301"
	public static string strBuildNumber = "17051606";
}
