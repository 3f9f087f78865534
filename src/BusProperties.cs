using System;

/// <summary>
/// One bus at the bus stop: its stop index, game mode (GameMode), the map pack as JSON text and
/// the time (GameUtils.getCurrentTimeSecond) when it becomes playable.
/// </summary>
[Serializable]
public class BusProperties
{
	public int index;
	public int mode;
	public string pack = string.Empty;
	public int timeToRefresh;

	public BusProperties()
	{
	}

	public BusProperties(int index, int mode, string pack)
	{
		this.index = index;
		this.mode = mode;
		this.pack = pack;
	}

	/// <summary>
	/// True while the bus still counts down to its arrival.
	/// </summary>
	public bool IsProcessing
	{
		get { return timeToRefresh > GameUtils.getCurrentTimeSecond(); }
	}
}
