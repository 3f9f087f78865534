using System;

/// <summary>
/// How often the player has started one match-3 map; GameModel prefers the least played maps.
/// </summary>
[Serializable]
public class MapPlay
{
	public string id;
	public int times;

	public MapPlay()
	{
	}

	public MapPlay(string id)
	{
		this.id = id;
	}
}
