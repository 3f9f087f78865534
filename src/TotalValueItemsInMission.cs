/*
 * Plain serializable container of seven public integer fields, with no behavior.
 */
using UnityEngine;

[System.Serializable]
public class TotalValueItemsInMission{

	public int TapCat;
	public int EarnCoins;
	public int Fishing;
	public int FeedCats;
	public int Toy;
	public int Unbox;
	public int Collect;

}
