using System.Collections.Generic;

/// <summary>
/// What one match-3 game ended with, for the fc_match3GameEnd event. Each entry of ToDictionary
/// becomes one event parameter, so its keys are the parameter names.
/// </summary>
public class InGameAnalyticsProp
{
	public string match3MapID = string.Empty;
	public int gameMode;
	/// <summary>
	/// "FULL_WIN", "HALF_WIN", "LOSE" or "QUIT".
	/// </summary>
	public string gameResult = string.Empty;
	public int turnsUsed;
	public int turnsLeft;
	public int moreTurnBought;
	public int catPawUsed;
	public int catGallopUsed;
	public int catAngelUsed;
	public int secondsPlayed;

	public Dictionary<string, object> ToDictionary()
	{
		return new Dictionary<string, object>
		{
			{ "match3MapID", match3MapID },
			{ "gameMode", gameMode },
			{ "gameResult", gameResult },
			{ "turnsUsed", turnsUsed },
			{ "turnsLeft", turnsLeft },
			{ "moreTurnBought", moreTurnBought },
			{ "catPawUsed", catPawUsed },
			{ "catGallopUsed", catGallopUsed },
			{ "catAngelUsed", catAngelUsed },
			{ "secondsPlayed", secondsPlayed },
			{ "levelOfUser", "LEVEL_" + PlayerData.Current.Level }
		};
	}
}
