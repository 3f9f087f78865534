using System.IO;
using UnityEngine;

/// <summary>
/// The iCloud copy of the save (a base64 BinaryFormatter PlayerData, see PlayerData.SyncData).
/// There is no iCloud here: the copy is the file icloud.txt in the save folder, absent unless
/// something put it there.
/// </summary>
public static class ICloudSync
{
	public static string GetDataFromICloud()
	{
		string path = GameUtils.SavePath + "/icloud.txt";
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}
}
