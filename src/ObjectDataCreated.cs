using System;
using System.Collections.Generic;

/// <summary>
/// Parsed json data cached by GlobalObjectPool under its name.
/// </summary>
[Serializable]
public class ObjectDataCreated
{
	public string nameDataJson;
	public Dictionary<string, object> data;
}
