using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board of the baking mode. The map's BakingModel goals (at most 3: candy colours, cream,
/// cupcakes, cookies, jam jars) each get a collect point above the board that collected pieces
/// fly to; the level is won when every goal is met, and its prize is a gift box of the map's
/// "Reward" tier (1..3, or Rare/Legendary). Cream is this mode's fish candy (the feed tiles, plus
/// Cream SpawnNum dropped in at SpawnRate percent); cookies drop in at Cookie SpawnRate; jam jars
/// stand on TILE_TYPE_BAKING_JAMJAR tiles and drop in by the Jamjar waves (each a list of columns,
/// the next once no jar is left); tiles TILE_TYPE_CUPCAKE to TILE_TYPE_CUPCAKE + 5 hold a cupcake
/// of 1 to 6 layers.
/// </summary>
public class BoardBakingBehaviour : BoardBehaviours
{
	public const int TILE_TYPE_CUPCAKE = 21;
	private const string JAMJAR_PATH = "prefabs/puzzle/jamjar";

	private BakingModel model;
	private List<CollectPiece> remain;
	private List<Transform> collectPoints = new List<Transform>();
	private int cookieSpawnLeft;
	private int wave;
	private int jamsOnBoard;
	private List<int> pendingJamCols = new List<int>();

	protected override void SetupMode()
	{
		model = new BakingModel(pack);
		remain = model.CollectPieces.ConvertAll(piece => new CollectPiece(piece.CollectID, piece.CollectNum));
		for (int i = 0; i < remain.Count; i++)
		{
			// Candy goals are colours the board must drop.
			if (remain[i].CollectID < (int)CollectType.CREAM && !candyIDs.Contains(remain[i].CollectID))
			{
				candyIDs.Add(remain[i].CollectID);
			}
			Transform point = new GameObject("collect" + i).transform;
			point.SetParent(transform, false);
			point.localPosition = new Vector3((i - (remain.Count - 1) / 2f) * 2f * boardTileW, (boardRow / 2f + 1f) * boardTileH, 0f);
			collectPoints.Add(point);
		}
		if (model.Cream != null)
		{
			fishSpawnLeft = model.Cream.SpawnNum;
			fishPercent = model.Cream.SpawnRate;
		}
		if (model.Cookie != null)
		{
			cookieSpawnLeft = model.Cookie.SpawnNum;
		}
	}

	protected override void PlaceTile(int col, int row, int tile)
	{
		if (tile == GameModel.Instance.TILE_TYPE_BAKING_JAMJAR)
		{
			CreatePiece<JamjarBehaviour>(JAMJAR_PATH, col, row).Init((int)CollectType.JAMJAR, col, row, true);
			jamsOnBoard++;
		}
		else if (tile >= TILE_TYPE_CUPCAKE && tile < TILE_TYPE_CUPCAKE + 6)
		{
			CupcakeBehaviour cupcake = CreatePiece<CupcakeBehaviour>("prefabs/puzzle/cupcake", col, row);
			cupcake.Init((int)CollectType.CUPCAKE, col, row, tile - TILE_TYPE_CUPCAKE + 1);
			crossList.Add(cupcake);
		}
		else
		{
			base.PlaceTile(col, row, tile);
		}
	}

	protected override void Update()
	{
		if (isInited && model.Jamjar != null && jamsOnBoard == 0 && pendingJamCols.Count == 0 && wave < model.Jamjar.Waves.Count)
		{
			pendingJamCols.AddRange(model.Jamjar.Waves[wave++].ConvertAll(col => Mathf.Clamp(col, 0, boardColumn - 1)));
		}
		base.Update();
	}

	protected override void SpawnAtTop(int col, int row)
	{
		if (pendingJamCols.Remove(col))
		{
			JamjarBehaviour jar = CreatePiece<JamjarBehaviour>(JAMJAR_PATH, col, row);
			jar.transform.localPosition = getBoardPositionWithColRow(col, row - 1);
			jar.InitGen((int)CollectType.JAMJAR, col, row, "jamjar", getBoardPositionWithColRow(col, row));
			jamsOnBoard++;
		}
		else if (cookieSpawnLeft > 0 && GameUtils.randomPercent(model.Cookie.SpawnRate))
		{
			cookieSpawnLeft--;
			CreatePiece<CookieBehaviour>("prefabs/puzzle/cookie", col, row).Init((int)CollectType.COOKIE, col, row, Mathf.Max(1, model.Cookie.SpawnLevel));
		}
		else
		{
			base.SpawnAtTop(col, row);
		}
	}

	// Fish candies collect with the feed tile id; in this mode they are the cream.
	private int GoalIndex(int id)
	{
		int goal = id == GameModel.Instance.TILE_TYPE_FEED ? (int)CollectType.CREAM : id;
		return remain.FindIndex(piece => piece.CollectID == goal);
	}

	public override Transform GetDestinatonCollectTransform(int id)
	{
		int index = GoalIndex(id);
		return index >= 0 && remain[index].CollectNum > 0 ? collectPoints[index] : null;
	}

	public override void collectReward(int id)
	{
		if (id == (int)CollectType.JAMJAR)
		{
			jamsOnBoard--;
		}
		int index = GoalIndex(id);
		if (index >= 0)
		{
			remain[index].CollectNum = Mathf.Max(0, remain[index].CollectNum - 1);
		}
	}

	/// <summary>
	/// The goals not met yet, with the number still to collect.
	/// </summary>
	public List<CollectPiece> getCakeLeft()
	{
		return remain.FindAll(piece => piece.CollectNum > 0);
	}

	public Sprite GetCollectSprite(int id)
	{
		return Resources.Load<Sprite>("puzzle/collect/" + id);
	}

	protected override bool IsGoalComplete()
	{
		return remain.TrueForAll(piece => piece.CollectNum <= 0);
	}

	protected override void GiveRewards(bool win)
	{
		if (!win)
		{
			return;
		}
		int tier;
		if (!int.TryParse(model.Reward, out tier))
		{
			tier = model.Reward == "Legendary" ? 3 : model.Reward == "Rare" ? 2 : 1;
		}
		AddGiftRewards(new List<int> { tier });
	}

	protected override string RewardText()
	{
		return string.Join(" ", remain.ConvertAll(piece => piece.CollectNum.ToString()).ToArray());
	}

	protected override void LoadMoreTurnReward(DialogMoreTurnBehaviour dialog)
	{
		dialog.loadMoreTurnCollectReward(getCakeLeft(), this);
	}
}
