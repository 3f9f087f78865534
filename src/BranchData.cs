/// <summary>
/// The game's Branch deep-link settings. simulateFreshInstalls makes every start look like a first
/// install to Branch (debug mode), which is off for players.
/// </summary>
public class BranchData
{
	private static BranchData instance;

	public static BranchData Instance
	{
		get
		{
			if (instance == null)
				instance = new BranchData();
			return instance;
		}
	}

	public bool simulateFreshInstalls;
}
