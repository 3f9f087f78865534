using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the puzzle's pieces from their prefabs and keeps the candies that left the board for
/// reuse.
/// </summary>
public class PoolController : MonoSingleton<PoolController>
{
	public const string CANDY_PATH = "prefabs/puzzle/candy";

	private readonly Stack<CandyBehaviour> candies = new Stack<CandyBehaviour>();

	/// <summary>
	/// A pooled candy (active again) or a new one.
	/// </summary>
	public CandyBehaviour retrieveCandy()
	{
		while (candies.Count > 0)
		{
			CandyBehaviour candy = candies.Pop();
			if (candy != null)
			{
				candy.gameObject.SetActive(true);
				return candy;
			}
		}
		return instantiatePiece<CandyBehaviour>(CANDY_PATH);
	}

	public void returnToPool(CandyBehaviour candy)
	{
		if (candies.Contains(candy))
		{
			return;
		}
		candy.transform.SetParent(transform, false);
		candy.transform.localRotation = Quaternion.identity;
		if (candy.isInited)
		{
			candy.setAlpha(1f);
		}
		candy.gameObject.SetActive(false);
		candies.Push(candy);
	}

	/// <summary>
	/// A new piece from the prefab at path.
	/// </summary>
	public T instantiatePiece<T>(string path) where T : Component
	{
		return ((GameObject)Instantiate(Resources.Load(path))).GetComponent<T>();
	}
}
