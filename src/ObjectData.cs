using System;
using Spine;

/// <summary>
/// A skeleton's data cached by GlobalObjectPool under the name of its json.
/// </summary>
[Serializable]
public class ObjectData
{
	public string nameDataJson;
	public SkeletonData dataCalled;
}
