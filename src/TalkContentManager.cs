/*
 * Scene-wide singleton that holds a set of talk sprites.
 */
using UnityEngine;

public class TalkContentManager : Singleton<TalkContentManager>
{
	#region references
	public Sprite[] sprites;
	#endregion
}
