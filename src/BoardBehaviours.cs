using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match-3 board of State_Game. It lays out the current map (GameModel.currentPack: "tiles"
/// as rows of cells, 0 a hole; "Common" GameTurn and NumOfCandyTypes) and plays it: the player
/// swaps two neighbours, lines of 3 or more candies are hit (4 make a striped candy, an L or T an
/// area candy, 5 a colour bomb), pieces fall and new candies drop in from the top, and every swap
/// that matches uses a turn. With no turns left it offers more (DialogMoreTurn); when the goals
/// are met the level ends and the garden gets the rewards. This class plays the feed mode (catch
/// NumOfFish fish plus the fish on feed tiles) and the locket mode (open the LocketList boxes);
/// BoardGiftBehaviour and BoardBakingBehaviour play the others.
/// </summary>
public class BoardBehaviours : MonoBehaviour
{
	public static readonly string[] CandySkins = { "blue", "green", "orange", "pink", "rose", "yellow" };
	protected const int MORE_TURNS = 5;
	protected const int FIRST_GIFT_ID = 7;
	private const float HINT_DELAY = 5f;

	public static BoardBehaviours Instance { get; private set; }

	public float boardTileW = 0.75f;
	public float boardTileH = 0.75f;
	[HideInInspector] public int boardColumn;
	[HideInInspector] public int boardRow;
	[HideInInspector] public int turnsLeft;
	[HideInInspector] public int score;

	protected Dictionary<string, object> pack;
	protected int[,] tiles;
	protected GameObject[,] objects;
	protected List<int> candyIDs = new List<int>();
	protected List<BoardObject> crossList = new List<BoardObject>();
	protected List<EffectBehaviour> effectList = new List<EffectBehaviour>();
	protected bool isInited;
	protected bool isEnded;
	protected int fishSpawnLeft;
	protected int fishPercent;

	private bool isTouchEnabled = true;
	private bool isSwapping;
	private bool isWaitingMoreTurn;
	private int pendingHits;
	private int fishGoal;
	private int fishCollected;
	private List<int> locketTypes = new List<int>();
	private List<int> locketsOpened = new List<int>();
	private float idleTime;
	private bool isHinting;
	private BoardObject hintA;
	private BoardObject hintB;
	private bool hintSideways;
	private int touchCol = -1;
	private int touchRow;

	/// <summary>
	/// The scene's board, made the class the mode plays (gift: BoardGiftBehaviour, baking:
	/// BoardBakingBehaviour, else BoardBehaviours) on the same object.
	/// </summary>
	public static BoardBehaviours Create(int mode)
	{
		Type type = mode == GameMode.MODE_PLAY_GIFT ? typeof(BoardGiftBehaviour) : mode == GameMode.MODE_PLAY_BAKING ? typeof(BoardBakingBehaviour) : typeof(BoardBehaviours);
		BoardBehaviours board = FindObjectOfType<BoardBehaviours>();
		if (board != null && board.GetType() == type)
		{
			return board;
		}
		GameObject holder = board != null ? board.gameObject : new GameObject("BoardBehaviours");
		if (board != null)
		{
			DestroyImmediate(board);
		}
		return (BoardBehaviours)holder.AddComponent(type);
	}

	protected virtual void Awake()
	{
		Instance = this;
	}

	protected virtual void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void InitBoard()
	{
		pack = GameModel.Instance.currentPack;
		List<object> rows = (List<object>)pack["tiles"];
		boardRow = rows.Count;
		boardColumn = ((List<object>)rows[0]).Count;
		tiles = new int[boardColumn, boardRow];
		objects = new GameObject[boardColumn, boardRow];
		for (int r = 0; r < boardRow; r++)
		{
			for (int c = 0; c < boardColumn; c++)
			{
				tiles[c, r] = Convert.ToInt32(((List<object>)rows[r])[c]);
			}
		}
		Dictionary<string, object> common = (Dictionary<string, object>)pack["Common"];
		turnsLeft = Convert.ToInt32(common["GameTurn"]);
		SetupMode();
		int numOfTypes = Convert.ToInt32(common["NumOfCandyTypes"]);
		foreach (int id in GameModel.Instance.candyTypeList)
		{
			if (candyIDs.Count < numOfTypes && !candyIDs.Contains(id))
			{
				candyIDs.Add(id);
			}
		}
		for (int r = 0; r < boardRow; r++)
		{
			for (int c = 0; c < boardColumn; c++)
			{
				if (tiles[c, r] != 0 && objects[c, r] == null)
				{
					PlaceTile(c, r, tiles[c, r]);
				}
			}
		}
		isInited = true;
		UpdateTurnText();
		updateRewardText();
	}

	#region modes
	/// <summary>
	/// Reads the mode's goals and puts its own pieces on the board before the candies fill it.
	/// </summary>
	protected virtual void SetupMode()
	{
		if (GameModel.Instance.currentMode == GameMode.MODE_PLAY_FEED)
		{
			fishSpawnLeft = Convert.ToInt32(pack["NumOfFish"]);
			fishPercent = Convert.ToInt32(pack["FishSpawnPercent"]);
			fishGoal = fishSpawnLeft;
			foreach (int tile in tiles)
			{
				if (tile == GameModel.Instance.TILE_TYPE_FEED || tile == GameModel.Instance.TILE_TYPE_FEED_IN_TRAP)
				{
					fishGoal++;
				}
			}
		}
		else if (GameModel.Instance.currentMode == GameMode.MODE_PLAY_LOCKET)
		{
			foreach (object entry in (List<object>)pack["LocketList"])
			{
				Dictionary<string, object> locket = (Dictionary<string, object>)entry;
				int col = Convert.ToInt32(locket["Col"]);
				int row = Convert.ToInt32(locket["Row"]);
				LocketPartBehaviour part = CreatePiece<LocketPartBehaviour>("prefabs/puzzle/locket", col, row);
				part.Init(Convert.ToInt32(locket["Type"]), col, row, Convert.ToInt32(locket["HP"]));
				crossList.Add(part);
				locketTypes.Add(part.mID);
			}
		}
	}

	/// <summary>
	/// Fills one cell at the start: a candy, a fish on a feed tile, a fish under a bento box on a
	/// trapped feed tile.
	/// </summary>
	protected virtual void PlaceTile(int col, int row, int tile)
	{
		bool trapped = tile == GameModel.Instance.TILE_TYPE_FEED_IN_TRAP;
		CandyBehaviour candy = CreateCandy(col, row, RandomCandyID(col, row), trapped || tile == GameModel.Instance.TILE_TYPE_FEED, false);
		if (trapped)
		{
			SpineAnimationBehaviour bento = PoolController.Instance.instantiatePiece<SpineAnimationBehaviour>("prefabs/puzzle/bento");
			bento.transform.SetParent(candy.transform, false);
			bento.Init();
			bento.setAnim("Bento_idle", true);
			candy.block(bento);
			crossList.Add(candy);
		}
	}

	/// <summary>
	/// Drops a new piece into the empty top cell of a column: a candy, a fish while the level
	/// still has fish to give.
	/// </summary>
	protected virtual void SpawnAtTop(int col, int row)
	{
		bool fish = fishSpawnLeft > 0 && GameUtils.randomPercent(fishPercent);
		if (fish)
		{
			fishSpawnLeft--;
		}
		CreateCandy(col, row, candyIDs[UnityEngine.Random.Range(0, candyIDs.Count)], fish, true);
	}

	/// <summary>
	/// Counts a collected piece toward the goals (here: a caught fish).
	/// </summary>
	public virtual void collectReward(int id)
	{
		fishCollected++;
	}

	public void openLocket(int type)
	{
		locketsOpened.Add(type);
		updateRewardText();
	}

	protected virtual bool IsGoalComplete()
	{
		if (GameModel.Instance.currentMode == GameMode.MODE_PLAY_LOCKET)
		{
			return locketsOpened.Count >= locketTypes.Count;
		}
		return fishCollected >= fishGoal;
	}

	/// <summary>
	/// True while a won piece that counts only on arrival still flies to its counter: the last turn
	/// may yet have won the level.
	/// </summary>
	protected virtual bool IsCollecting()
	{
		return false;
	}

	/// <summary>
	/// The fish still to catch.
	/// </summary>
	public int getRemainReward()
	{
		return Mathf.Max(0, fishGoal - fishCollected);
	}

	/// <summary>
	/// The gift tiers (1 common, 2 rare, 3 legendary) still to win.
	/// </summary>
	public virtual List<int> getRemainListReward()
	{
		return Remaining(locketTypes, locketsOpened);
	}

	/// <summary>
	/// Where a collected piece of this id flies to; null when it is not a goal (it is knocked off).
	/// </summary>
	public virtual Transform GetDestinatonCollectTransform(int id)
	{
		return null;
	}

	/// <summary>
	/// What the player keeps: the fish caught, or a gift box for each box opened.
	/// </summary>
	protected virtual void GiveRewards(bool win)
	{
		if (GameModel.Instance.currentMode == GameMode.MODE_PLAY_FEED)
		{
			PlayerData.Current.fish += fishCollected;
			PlayerData.Current.numOfFishCollected += fishCollected;
			EventDispatcher.Instance.PostEvent(EventID.OnFising, fishCollected);
		}
		else
		{
			AddGiftRewards(locketsOpened);
		}
	}

	protected virtual string RewardText()
	{
		return GameModel.Instance.currentMode == GameMode.MODE_PLAY_LOCKET ? getRemainListReward().Count.ToString() : getRemainReward().ToString();
	}

	protected virtual void LoadMoreTurnReward(DialogMoreTurnBehaviour dialog)
	{
		if (GameModel.Instance.currentMode == GameMode.MODE_PLAY_FEED)
		{
			dialog.loadMoreTurnFeedReward(getRemainReward());
		}
		else
		{
			dialog.loadMoreTurnGiftReward(getRemainListReward());
		}
	}

	protected virtual bool IsStable()
	{
		if (!GameInstanceBehaviour.Instance.IsRunState() || pendingHits > 0)
		{
			return false;
		}
		effectList.RemoveAll(e => e == null || !e.gameObject.activeSelf);
		if (effectList.Count > 0)
		{
			return false;
		}
		for (int c = 0; c < boardColumn; c++)
		{
			for (int r = 0; r < boardRow; r++)
			{
				BoardObject obj = ObjectAt(c, r);
				if (obj != null && (!obj.IsInNormalState() || (obj is IDownable && !obj.isBlock && CanFall(c, r))))
				{
					return false;
				}
			}
		}
		return true;
	}

	protected static List<int> Remaining(List<int> all, List<int> taken)
	{
		List<int> left = new List<int>(all);
		foreach (int id in taken)
		{
			left.Remove(id);
		}
		return left;
	}

	/// <summary>
	/// A gift box (PlayerData.rewardAcquired, unboxed in the garden) for each tier 1..3.
	/// </summary>
	protected static void AddGiftRewards(List<int> tiers)
	{
		if (PlayerData.Current.rewardAcquired == null)
		{
			PlayerData.Current.rewardAcquired = new List<int>();
		}
		foreach (int tier in tiers)
		{
			PlayerData.Current.rewardAcquired.Add(FIRST_GIFT_ID + Mathf.Clamp(tier, 1, 3) - 1);
		}
	}
	#endregion

	#region frame loop
	protected virtual void Update()
	{
		if (!isInited || isEnded)
		{
			return;
		}
		FillColumns();
		CrossFill();
		if (isSwapping)
		{
			return;
		}
		if (ResolveMatches(-1, -1, -1, -1) || !IsStable())
		{
			StopHint();
			return;
		}
		for (int c = 0; c < boardColumn; c++)
		{
			for (int r = 0; r < boardRow; r++)
			{
				ICheckEnd end = ObjectAt(c, r) as ICheckEnd;
				if (end != null)
				{
					end.checkEndRow();
				}
			}
		}
		if (IsGoalComplete())
		{
			EndLevel(true);
		}
		else if (turnsLeft <= 0)
		{
			if (!isWaitingMoreTurn && !IsCollecting())
			{
				ShowMoreTurn();
			}
		}
		else if (!HasPossibleMove())
		{
			Shuffle();
		}
		else if (isTouchEnabled)
		{
			HandleTouch();
			idleTime += Time.deltaTime;
			if (!isHinting && idleTime > HINT_DELAY)
			{
				isHinting = true;
				hintA.hint(hintSideways ? "Hint_Right" : "Hint_Down");
				hintB.hint(hintSideways ? "Hint_Left" : "Hint_Up");
			}
		}
	}

	private void FillColumns()
	{
		for (int c = 0; c < boardColumn; c++)
		{
			for (int r = 0; r < boardRow; r++)
			{
				if (tiles[c, r] != 0)
				{
					if (objects[c, r] == null)
					{
						SpawnAtTop(c, r);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// An empty cell that nothing can fall into, because the first piece above it is a blocker
	/// (crossList), takes a piece that slides in from a diagonal neighbour above.
	/// </summary>
	private void CrossFill()
	{
		for (int c = 0; c < boardColumn; c++)
		{
			for (int r = boardRow - 1; r > 0; r--)
			{
				if (tiles[c, r] == 0 || objects[c, r] != null)
				{
					continue;
				}
				int above = r - 1;
				while (above >= 0 && (tiles[c, above] == 0 || objects[c, above] == null))
				{
					above--;
				}
				if (above < 0 || !crossList.Contains(ObjectAt(c, above)))
				{
					continue;
				}
				for (int dc = -1; dc <= 1; dc += 2)
				{
					BoardObject source = ObjectAt(c + dc, r - 1);
					if (source is ICrossable && source.IsInNormalState() && !source.isBlock && !CanFall(c + dc, r - 1))
					{
						((ICrossable)source).cross(c, r, getBoardPositionWithColRow(c, r));
						break;
					}
				}
			}
		}
	}

	private void HandleTouch()
	{
		if (Camera.main == null)
		{
			return;
		}
		Vector3 local = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
		int col = Mathf.FloorToInt(local.x / boardTileW + boardColumn / 2f);
		int row = Mathf.FloorToInt(boardRow / 2f - local.y / boardTileH);
		if (Input.GetMouseButtonDown(0))
		{
			touchCol = col;
			touchRow = row;
		}
		else if (Input.GetMouseButton(0) && touchCol >= 0 && (col != touchCol || row != touchRow))
		{
			if (Mathf.Abs(col - touchCol) + Mathf.Abs(row - touchRow) == 1)
			{
				swapObjects(touchCol, touchRow, col, row);
			}
			touchCol = -1;
		}
		if (Input.GetMouseButtonUp(0))
		{
			touchCol = -1;
		}
	}

	private void StopHint()
	{
		idleTime = 0f;
		if (!isHinting)
		{
			return;
		}
		isHinting = false;
		foreach (BoardObject obj in new[] { hintA, hintB })
		{
			if (obj != null && obj.IsInNormalState())
			{
				obj.normalize();
			}
		}
	}
	#endregion

	#region swap and matches
	/// <summary>
	/// The player's move: swaps the pieces of two neighbouring cells when the board is at rest.
	/// A swap that makes no line swaps back and uses no turn. False when the move is not allowed.
	/// </summary>
	public bool swapObjects(int col, int row, int col2, int row2)
	{
		if (!isInited || isEnded || isSwapping || !isTouchEnabled || turnsLeft <= 0 || !IsStable())
		{
			return false;
		}
		BoardObject a = ObjectAt(col, row);
		BoardObject b = ObjectAt(col2, row2);
		if (Mathf.Abs(col - col2) + Mathf.Abs(row - row2) != 1 || !IsSwapable(a) || !IsSwapable(b))
		{
			return false;
		}
		StopHint();
		StartCoroutine(SwapProcess(a, b));
		return true;
	}

	private IEnumerator SwapProcess(BoardObject a, BoardObject b)
	{
		isSwapping = true;
		SwapPieces(a, b);
		yield return new WaitUntil(() => a.IsInNormalState() && b.IsInNormalState());
		if (TryCombo(a as CandyBehaviour, b as CandyBehaviour) || ResolveMatches(a.mCol, a.mRow, b.mCol, b.mRow))
		{
			turnsLeft--;
			UpdateTurnText();
		}
		else
		{
			SwapPieces(a, b);
			yield return new WaitUntil(() => a.IsInNormalState() && b.IsInNormalState());
		}
		isSwapping = false;
	}

	private void SwapPieces(BoardObject a, BoardObject b)
	{
		int col = a.mCol, row = a.mRow, col2 = b.mCol, row2 = b.mRow;
		objects[col, row] = b.gameObject;
		objects[col2, row2] = a.gameObject;
		((ISwapable)a).swap(col2, row2, getBoardPositionWithColRow(col2, row2));
		((ISwapable)b).swap(col, row, getBoardPositionWithColRow(col, row));
	}

	/// <summary>
	/// Two special candies swapped together: a colour bomb starts a combo effect on the other's
	/// colour (53 with a striped, 54 with an area, 55 with another bomb, 5N with a plain candy);
	/// two other specials both explode.
	/// </summary>
	private bool TryCombo(CandyBehaviour a, CandyBehaviour b)
	{
		if (a == null || b == null || (a.mPow != 5 && b.mPow != 5 && (a.mPow < 2 || b.mPow < 2)))
		{
			return false;
		}
		if (a.mPow != 5 && b.mPow != 5)
		{
			explodeCandy(a, a.mID, a.mCol, a.mRow, 0);
			explodeCandy(b, b.mID, b.mCol, b.mRow, 0);
			return true;
		}
		CandyBehaviour bomb = a.mPow == 5 ? a : b;
		CandyBehaviour other = bomb == a ? b : a;
		removeCandyFromList(bomb);
		bomb.disappearSpecial();
		EffectController effects = EffectController.Instance;
		if (other.mPow == 5)
		{
			removeCandyFromList(other);
			other.disappearSpecial();
			StartFusion(effects.retrieveEffectFusion55FromPool(), RandomPlayedID(), bomb.mCol, bomb.mRow);
		}
		else
		{
			EffectFusion55Behaviour fusion = other.mPow == 4 ? effects.retrieveEffectFusion54FromPool() : other.mPow > 1 ? (EffectFusion55Behaviour)effects.retrieveEffectFusion53FromPool() : effects.retrieveEffectFusion5NFromPool();
			StartFusion(fusion, other.mID, bomb.mCol, bomb.mRow);
		}
		return true;
	}

	private void StartFusion(EffectFusion55Behaviour fusion, int id, int col, int row)
	{
		fusion.transform.SetParent(transform, false);
		fusion.transform.localPosition = getBoardPositionWithColRow(col, row);
		fusion.gameObject.SetActive(true);
		effectList.Add(fusion);
		GameInstanceBehaviour.Instance.black.turnOn();
		GameInstanceBehaviour.Instance.switchToEffectState();
		fusion.InitNew(id, col, row);
	}

	/// <summary>
	/// Hits every line of 3 or more resting candies. A line of 5 leaves a colour bomb, an L or T
	/// an area candy (kind 4), a line of 4 a striped candy (2 across, 3 down), placed on a swapped
	/// cell when the line holds one. Pieces next to a matched cell that take such hits
	/// (ICheckHit) are hit once. False when there is no line.
	/// </summary>
	protected bool ResolveMatches(int col, int row, int col2, int row2)
	{
		List<int[]> runs = new List<int[]>();
		int[,] runCount = new int[boardColumn, boardRow];
		for (int dir = 0; dir < 2; dir++)
		{
			int dc = dir == 0 ? 1 : 0, dr = 1 - dc;
			for (int c = 0; c < boardColumn; c++)
			{
				for (int r = 0; r < boardRow; r++)
				{
					int id = MatchID(c, r);
					if (id < 0 || MatchID(c - dc, r - dr) == id)
					{
						continue;
					}
					int length = 1;
					while (MatchID(c + dc * length, r + dr * length) == id)
					{
						length++;
					}
					if (length >= 3)
					{
						runs.Add(new[] { c, r, dc, dr, length, id });
						for (int k = 0; k < length; k++)
						{
							runCount[c + dc * k, r + dr * k]++;
						}
					}
				}
			}
		}
		if (runs.Count == 0)
		{
			return false;
		}
		Dictionary<CandyBehaviour, int> specials = new Dictionary<CandyBehaviour, int>();
		HashSet<CandyBehaviour> matched = new HashSet<CandyBehaviour>();
		foreach (int[] run in runs)
		{
			int pow = run[4] >= 5 ? 5 : run[4] == 4 ? (run[2] == 1 ? 2 : 3) : 0;
			CandyBehaviour pick = null;
			for (int k = 0; k < run[4]; k++)
			{
				int c = run[0] + run[2] * k, r = run[1] + run[3] * k;
				CandyBehaviour candy = getCandyScriptWithColRow(c, r);
				matched.Add(candy);
				if (runCount[c, r] > 1 && pow < 5)
				{
					pow = 4;
					pick = candy;
				}
				else if (pick == null && ((c == col && r == row) || (c == col2 && r == row2)))
				{
					pick = candy;
				}
			}
			if (pow == 0)
			{
				continue;
			}
			pick = pick ?? getCandyScriptWithColRow(run[0] + run[2], run[1] + run[3]);
			int old;
			if (pick.mPow <= 1 && !pick.isfish && !pick.isBlock && (!specials.TryGetValue(pick, out old) || old < pow))
			{
				specials[pick] = pow;
			}
		}
		HashSet<BoardObject> hitNeighbours = new HashSet<BoardObject>();
		foreach (CandyBehaviour candy in matched)
		{
			// A special candy hit first may already have cleared this one.
			if (ObjectAt(candy.mCol, candy.mRow) != candy)
			{
				continue;
			}
			for (int n = 0; n < 4; n++)
			{
				BoardObject near = ObjectAt(candy.mCol + (n == 0 ? -1 : n == 1 ? 1 : 0), candy.mRow + (n == 2 ? -1 : n == 3 ? 1 : 0));
				if (near is ICheckHit && near is IHitable && hitNeighbours.Add(near))
				{
					((IHitable)near).hit();
				}
			}
			if (!specials.ContainsKey(candy))
			{
				candy.hit();
			}
		}
		foreach (KeyValuePair<CandyBehaviour, int> special in specials)
		{
			if (ObjectAt(special.Key.mCol, special.Key.mRow) != special.Key)
			{
				continue;
			}
			if (special.Value == 5)
			{
				special.Key.setPowerCandy(5);
			}
			special.Key.reveal(special.Value);
		}
		addScore(runs[0][5], col, row, 1, matched.Count);
		return true;
	}

	/// <summary>
	/// The colour of a candy that can be matched in the cell: resting, not falling, not a colour
	/// bomb; else -2.
	/// </summary>
	private int MatchID(int col, int row)
	{
		CandyBehaviour candy = getCandyScriptWithColRow(col, row);
		return candy != null && candy.IsInNormalState() && !CanFall(col, row) ? ColourAt(col, row) : -2;
	}

	private int ColourAt(int col, int row)
	{
		CandyBehaviour candy = getCandyScriptWithColRow(col, row);
		return candy != null && candy.mID >= 0 ? candy.mID : -2;
	}

	private bool IsSwapable(BoardObject obj)
	{
		return obj is ISwapable && obj.IsInNormalState() && !obj.isBlock;
	}

	/// <summary>
	/// True when some swap would match or start a combo; keeps that pair for the hint.
	/// </summary>
	private bool HasPossibleMove()
	{
		for (int c = 0; c < boardColumn; c++)
		{
			for (int r = 0; r < boardRow; r++)
			{
				BoardObject a = ObjectAt(c, r);
				if (!IsSwapable(a))
				{
					continue;
				}
				for (int dir = 0; dir < 2; dir++)
				{
					int c2 = c + 1 - dir, r2 = r + dir;
					BoardObject b = ObjectAt(c2, r2);
					if (!IsSwapable(b))
					{
						continue;
					}
					CandyBehaviour ca = a as CandyBehaviour, cb = b as CandyBehaviour;
					int ida = ca != null ? ca.mID : -2, idb = cb != null ? cb.mID : -2;
					bool combo = ca != null && cb != null && (ca.mPow == 5 || cb.mPow == 5 || (ca.mPow > 1 && cb.mPow > 1));
					if (combo || MakesLine(c2, r2, ida, c, r) || MakesLine(c, r, idb, c2, r2))
					{
						hintA = a;
						hintB = b;
						hintSideways = dir == 0;
						return true;
					}
				}
			}
		}
		return false;
	}

	// Would a candy of id placed at (col, row) line up 3, not counting the cell it came from?
	private bool MakesLine(int col, int row, int id, int fromCol, int fromRow)
	{
		if (id < 0)
		{
			return false;
		}
		int across = 1, down = 1;
		for (int side = -1; side <= 1; side += 2)
		{
			for (int k = 1; MatchID(col + side * k, row) == id && !(col + side * k == fromCol && row == fromRow); k++)
			{
				across++;
			}
			for (int k = 1; MatchID(col, row + side * k) == id && !(col == fromCol && row + side * k == fromRow); k++)
			{
				down++;
			}
		}
		return across >= 3 || down >= 3;
	}

	/// <summary>
	/// With no move left, the plain candies get new colours until a move exists.
	/// </summary>
	private void Shuffle()
	{
		for (int tries = 0; tries < 10 && !HasPossibleMove(); tries++)
		{
			for (int r = 0; r < boardRow; r++)
			{
				for (int c = 0; c < boardColumn; c++)
				{
					CandyBehaviour candy = getCandyScriptWithColRow(c, r);
					if (candy != null && candy.mPow <= 1 && !candy.isBlock)
					{
						int id = RandomCandyID(c, r);
						candy.InitNormal(id, c, r, CandySkins[id], candy.isfish);
					}
				}
			}
		}
	}
	#endregion

	#region explosions and effects
	/// <summary>
	/// Explodes a candy that is on the board: a striped one (kind 2) hits its row, kind 3 its
	/// column, an area candy (4) the 3x3 around it, a colour bomb (5) starts the 5N effect on a
	/// colour in play. power, when above 0, is used in place of the candy's own kind. A candy
	/// under a bento box only loses the box.
	/// </summary>
	public void explodeCandy(CandyBehaviour candy, int id, int col, int row, int power)
	{
		if (ObjectAt(col, row) != candy)
		{
			return;
		}
		if (candy.isBlock)
		{
			candy.hit();
			return;
		}
		int pow = power > 0 ? power : candy.mPow;
		objects[col, row] = null;
		if (pow > 1)
		{
			candy.disappearSpecial();
		}
		else
		{
			candy.explode();
		}
		HashSet<BoardObject> hits = new HashSet<BoardObject>();
		for (int c = 0; c < boardColumn; c++)
		{
			for (int r = 0; r < boardRow; r++)
			{
				bool inReach = pow == 2 ? r == row : pow == 3 ? c == col : pow == 4 && Mathf.Abs(c - col) <= 1 && Mathf.Abs(r - row) <= 1;
				BoardObject obj = ObjectAt(c, r);
				if (inReach && obj is IHitable && hits.Add(obj))
				{
					((IHitable)obj).hit();
				}
			}
		}
		if (pow == 5)
		{
			StartFusion(EffectController.Instance.retrieveEffectFusion5NFromPool(), RandomPlayedID(), col, row);
		}
		addScore(id, col, row, Mathf.Max(1, pow), hits.Count + 1);
	}

	/// <summary>
	/// Hits a board object a combo trail reached, a moment later, if it is still in that cell.
	/// </summary>
	public IEnumerator WaitToHitObject(BoardObject target, int col, int row)
	{
		pendingHits++;
		yield return new WaitForSeconds(0.1f);
		pendingHits--;
		if (target != null && ObjectAt(col, row) == target && target is IHitable)
		{
			((IHitable)target).hit();
		}
	}

	/// <summary>
	/// A fish leaving a candy that turned special: it flies to the fish counter and counts.
	/// </summary>
	public void generateCandyFish(int id, int col, int row)
	{
		CandyBehaviour fish = CreateLoose(col, row);
		fish.InitNormal(id, col, row, CandySkins[id], true);
		fish.normalCatchOut();
	}

	/// <summary>
	/// A copy of a candy that turned special flies to its collect goal and counts (baking mode).
	/// </summary>
	public void generateCandyCollect(int id, int col, int row, bool isfish, Transform destination)
	{
		CandyBehaviour copy = CreateLoose(col, row);
		copy.InitNormal(id, col, row, CandySkins[id], isfish);
		copy.bakingCatchOut(destination);
	}

	public void removeEffectFromList(EffectBehaviour effect)
	{
		effectList.Remove(effect);
	}

	public void addScore(int id, int col, int row, int type, int count)
	{
		score += 10 * type * count;
		GameInstanceBehaviour.Instance.txtScore.text = score.ToString();
	}
	#endregion

	#region cells
	public Vector3 getBoardPositionWithColRow(int col, int row)
	{
		return new Vector3((col - (boardColumn - 1) / 2f) * boardTileW, ((boardRow - 1) / 2f - row) * boardTileH, 0f);
	}

	protected bool IsInBoard(int col, int row)
	{
		return col >= 0 && row >= 0 && col < boardColumn && row < boardRow;
	}

	public bool IsBoardHaveHoleAtColRow(int col, int row)
	{
		return IsInBoard(col, row) && tiles[col, row] == 0;
	}

	/// <summary>
	/// True when the cell is free (outside the board counts as taken).
	/// </summary>
	public bool IsCandyNullAtColRow(int col, int row)
	{
		return IsInBoard(col, row) && objects[col, row] == null;
	}

	/// <summary>
	/// A board cell (not a hole) with nothing in it.
	/// </summary>
	public bool IsBoardTileNormalAtColRow(int col, int row)
	{
		return IsInBoard(col, row) && tiles[col, row] != 0 && objects[col, row] == null;
	}

	/// <summary>
	/// The next real cell below (skipping holes) is free.
	/// </summary>
	protected bool CanFall(int col, int row)
	{
		for (int r = row + 1; r < boardRow; r++)
		{
			if (tiles[col, r] != 0)
			{
				return objects[col, r] == null;
			}
		}
		return false;
	}

	protected BoardObject ObjectAt(int col, int row)
	{
		return IsInBoard(col, row) && objects[col, row] != null ? objects[col, row].GetComponent<BoardObject>() : null;
	}

	public CandyBehaviour getCandyScriptWithColRow(int col, int row)
	{
		return ObjectAt(col, row) as CandyBehaviour;
	}

	public BoardObject getBoardObjectHitable(int col, int row)
	{
		BoardObject obj = ObjectAt(col, row);
		return obj is IHitable ? obj : null;
	}

	public void setObjectInList(GameObject obj, int col, int row)
	{
		if (IsInBoard(col, row))
		{
			objects[col, row] = obj;
		}
	}

	public void updateObjectInList(int col, int row, int newCol, int newRow)
	{
		if (IsInBoard(col, row) && IsInBoard(newCol, newRow))
		{
			objects[newCol, newRow] = objects[col, row];
			objects[col, row] = null;
		}
	}

	public void removeCandyFromList(CandyBehaviour candy)
	{
		if (IsInBoard(candy.mCol, candy.mRow) && objects[candy.mCol, candy.mRow] == candy.gameObject)
		{
			objects[candy.mCol, candy.mRow] = null;
		}
	}

	/// <summary>
	/// The piece no longer blocks its column, so the cells below it fill from above again.
	/// </summary>
	public void removeBoardObjectFromCross(BoardObject obj)
	{
		crossList.Remove(obj);
	}

	public void returnToPool(CandyBehaviour candy)
	{
		removeCandyFromList(candy);
		PoolController.Instance.returnToPool(candy);
	}

	/// <summary>
	/// A new piece from its prefab, in the board's cell (col, row), registered there.
	/// </summary>
	protected T CreatePiece<T>(string path, int col, int row) where T : Component
	{
		T piece = PoolController.Instance.instantiatePiece<T>(path);
		piece.transform.SetParent(transform, false);
		piece.transform.localPosition = getBoardPositionWithColRow(col, row);
		setObjectInList(piece.gameObject, col, row);
		return piece;
	}

	/// <summary>
	/// A candy in (col, row): resting there, or (gen) dropping in from the cell above.
	/// </summary>
	protected CandyBehaviour CreateCandy(int col, int row, int id, bool fish, bool gen)
	{
		CandyBehaviour candy = CreateLoose(col, gen ? row - 1 : row);
		objects[col, row] = candy.gameObject;
		if (gen)
		{
			candy.InitGen(id, col, row, CandySkins[id], getBoardPositionWithColRow(col, row), fish);
		}
		else
		{
			candy.InitNormal(id, col, row, CandySkins[id], fish);
		}
		return candy;
	}

	private CandyBehaviour CreateLoose(int col, int row)
	{
		CandyBehaviour candy = PoolController.Instance.retrieveCandy();
		candy.transform.SetParent(transform, false);
		candy.transform.localPosition = getBoardPositionWithColRow(col, row);
		return candy;
	}

	/// <summary>
	/// A colour in play that does not line up 3 with the candies left of or above the cell.
	/// </summary>
	protected int RandomCandyID(int col, int row)
	{
		List<int> ids = new List<int>(candyIDs);
		int left = ColourAt(col - 1, row), up = ColourAt(col, row - 1);
		if (left >= 0 && ColourAt(col - 2, row) == left)
		{
			ids.Remove(left);
		}
		if (up >= 0 && ColourAt(col, row - 2) == up)
		{
			ids.Remove(up);
		}
		return ids.Count == 0 ? candyIDs[0] : ids[UnityEngine.Random.Range(0, ids.Count)];
	}

	private int RandomPlayedID()
	{
		return candyIDs[UnityEngine.Random.Range(0, candyIDs.Count)];
	}
	#endregion

	#region turns, HUD and end
	public void enableBoardTouch()
	{
		isTouchEnabled = true;
	}

	public void disableBoardTouch()
	{
		isTouchEnabled = false;
	}

	private void ShowMoreTurn()
	{
		isWaitingMoreTurn = true;
		DialogMoreTurnBehaviour dialog = AppManager.ShowDialog<DialogMoreTurnBehaviour>("prefabs/puzzle/dialog/DialogMoreTurn");
		LoadMoreTurnReward(dialog);
	}

	public void purchaseMoreTurnSuccess()
	{
		isWaitingMoreTurn = false;
		turnsLeft += MORE_TURNS;
		UpdateTurnText();
		enableBoardTouch();
	}

	public void purchaseMoreTurnCancel()
	{
		isWaitingMoreTurn = false;
		EndLevel(false);
	}

	/// <summary>
	/// Ends the level (won, or given up): the player keeps the rewards collected, and the game
	/// goes back to the garden.
	/// </summary>
	public void EndLevel(bool win)
	{
		if (isEnded)
		{
			return;
		}
		isEnded = true;
		if (isInited)
		{
			GiveRewards(win);
		}
		GameModel.Instance.IsPlayedMatch3 = true;
		PlayerData.Save();
		GameInstanceBehaviour.Instance.BackToGarden(win ? 1.5f : 0f);
	}

	public void updateRewardText()
	{
		GameInstanceBehaviour.Instance.txtReward.text = RewardText();
	}

	private void UpdateTurnText()
	{
		GameInstanceBehaviour.Instance.txtTurn.text = turnsLeft.ToString();
	}
	#endregion
}
