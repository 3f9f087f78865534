using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board of the gift mode: the map's gifts ("GiftList" tiers: 1 common, 2 rare, 3 legendary,
/// in the "GiftCol" columns) start at the top as 1x1, 2x2 and 3x3 boxes, fall as the cells below
/// them clear, and a box that reaches the bottom is won. The level is won with every box.
/// </summary>
public class BoardGiftBehaviour : BoardBehaviours
{
	private static readonly string[] GiftSkins = { "gift_common", "gift_rare", "gift_legendary" };

	/// <summary>
	/// Won boxes still flying to their counter.
	/// </summary>
	[HideInInspector] public List<GameObject> giftCatchOutList = new List<GameObject>();
	private List<BoardObject> gifts = new List<BoardObject>();
	private List<int> collected = new List<int>();

	protected override void SetupMode()
	{
		List<object> tiers = (List<object>)pack["GiftList"];
		List<object> cols = (List<object>)pack["GiftCol"];
		for (int i = 0; i < tiers.Count; i++)
		{
			int tier = Mathf.Clamp(Convert.ToInt32(tiers[i]), 1, 3);
			PlaceGift(tier, Mathf.Clamp(Convert.ToInt32(cols[Mathf.Min(i, cols.Count - 1)]), 0, boardColumn - tier));
		}
	}

	// The box's bottom-left cell is the column's top cell; it drops in from the row above.
	private void PlaceGift(int tier, int col)
	{
		int row = 0;
		while (row < boardRow - 1 && IsBoardHaveHoleAtColRow(col, row))
		{
			row++;
		}
		BoardObject gift;
		if (tier == 1)
		{
			Gift11Behaviour box = CreatePiece<Gift11Behaviour>("prefabs/puzzle/gift11", col, row);
			box.InitGen(tier, col, row, GiftSkins[0], box.transform.localPosition);
			gift = box;
		}
		else
		{
			Gift22Behaviour box = CreatePiece<Gift22Behaviour>(tier == 2 ? "prefabs/puzzle/gift22" : "prefabs/puzzle/gift33", col, row);
			box.InitGen(tier, col, row, GiftSkins[tier - 1], box.transform.localPosition);
			gift = box;
		}
		gift.transform.localPosition = getBoardPositionWithColRow(col, row - 1);
		gifts.Add(gift);
	}

	public override void collectReward(int id)
	{
		collected.Add(id);
	}

	public void removeGiftFromList(BoardObject gift)
	{
		gifts.Remove(gift);
		updateRewardText();
	}

	public override List<int> getRemainListReward()
	{
		return gifts.ConvertAll(gift => gift.mID);
	}

	protected override bool IsCollecting()
	{
		giftCatchOutList.RemoveAll(gift => gift == null);
		return giftCatchOutList.Count > 0;
	}

	protected override bool IsGoalComplete()
	{
		return gifts.Count == 0 && !IsCollecting();
	}

	protected override void GiveRewards(bool win)
	{
		AddGiftRewards(collected);
	}

	protected override string RewardText()
	{
		return gifts.Count.ToString();
	}
}
