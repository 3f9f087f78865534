// The match-3 scene State_Game: a level started from a bus, swaps and matches, the pieces' goals, special combos,
// baking goals and running out of moves. Levels come from src/Resources/datasA/map.json; boards are painted with known colours.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.MiniJSON;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PuzzleTests : GameTest
{
	static BoardBehaviours Board => BoardBehaviours.Instance;
	static GameInstanceBehaviour Game => GameInstanceBehaviour.Instance;
	static CandyBehaviour At(int c, int r) => Board.getCandyScriptWithColRow(c, r);

	static bool OnBoard(BoardObject o)
	{
		for (int c = 0; c < Board.boardColumn; c++)
			for (int r = 0; r < Board.boardRow; r++)
				if (At(c, r) == o) return true;
		return false;
	}

	static JToken Level(string id)
	{
		var map = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/datasA/map.json")));
		return map.Properties().SelectMany(p => p.Value is JArray a ? a.Children().ToArray() : new[] { p.Value }).First(p => (string)p["ID"] == id);
	}

	static Dictionary<string, object> Pack(JToken level) => (Dictionary<string, object>)Json.Deserialize(level.ToString());

	int gardenErrors;

	// The garden, then a map.json level played as a bus plays it: GameModel.setUpMode, and the loading screen to State_Game.
	void Play(int mode, string id, Action<JToken> change = null)
	{
		StartNewGame();
		gardenErrors = Engine.Errors.Count;
		var level = Level(id);
		change?.Invoke(level);
		GameModel.Instance.setUpMode(mode, Pack(level));
		Run("call NewLoadingScreenBehaviour LoadScene State_Game", "frames 120");
		Assert.Equal("State_Game", Scene);
	}

	// Every candy gets colour palette[(col + 2 row) % 4] (no line anywhere), then the cells "col,row=id[:pow][f]" (f: a fish); the palette
	// is the first four colours no listed cell uses, so listed colours line up only with each other. Refills after this are seeded.
	static void Paint(params string[] cells)
	{
		var used = cells.Select(s => int.Parse(s.Split('=')[1].Split(':')[0].TrimEnd('f'))).ToList();
		var palette = Enumerable.Range(0, 6).Where(i => !used.Contains(i)).Take(4).ToArray();
		for (int c = 0; c < Board.boardColumn; c++)
			for (int r = 0; r < Board.boardRow; r++)
				Set(c, r, palette[(c + 2 * r) % 4], 0, false);
		foreach (var cell in cells)
		{
			var p = cell.TrimEnd('f').Split('=', ',', ':').Select(int.Parse).ToArray();
			Set(p[0], p[1], p[2], p.Length > 3 ? p[3] : 0, cell.EndsWith("f"));
		}
		UnityEngine.Random.InitState(7);
	}

	static void Set(int c, int r, int id, int pow, bool fish)
	{
		var candy = At(c, r);
		if (candy == null) return;
		candy.InitNormal(id, c, r, BoardBehaviours.CandySkins[id], fish);
		if (pow > 0) { candy.setPowerCandy(pow); candy.reveal(pow); }
	}

	static string Goals => Game.txtReward.text;

	// Nothing the puzzle ran (pieces, effects, dialogs) threw or logged an error.
	void NoErrors() => Assert.Empty(Engine.Errors.Skip(gardenErrors));

	[Fact]
	public void APlayFromTheBusLoadsTheLevelsBoard()
	{
		StartNewGame();
		gardenErrors = Engine.Errors.Count;
		Run("call BusBehaviour enable", "frames 60", "tap PlayButton", "frames 300");

		Assert.Equal("State_Game", Scene);
		// The first bus carries the tutorial's gift map: 7 x 7, one box in column 3, 20 turns; candies of its 4 colours fill the rest,
		// laid out with no line.
		var board = Assert.IsType<BoardGiftBehaviour>(Board);
		Assert.Equal((7, 7), (board.boardColumn, board.boardRow));
		var gift = Object.FindObjectOfType<Gift11Behaviour>();
		Assert.Equal((3, 0), (gift.mCol, gift.mRow));
		var colours = new HashSet<int>();
		for (int c = 0; c < 7; c++)
			for (int r = 0; r < 7; r++)
				if (c != 3 || r != 0) colours.Add(At(c, r).mID);
		Assert.Equal(4, colours.Count);
		Assert.Equal(0, board.score);
		Assert.Equal("20", Game.txtTurn.text);
		Assert.Equal("1", Goals);
		NoErrors();
	}

	[Fact]
	public void ASwapThatMakesALineExplodesItAndThePiecesAboveDrop()
	{
		Play(GameMode.MODE_PLAY_FEED, "F001");
		Paint("3,1=4", "3,2=4", "4,3=4");
		var line = new[] { At(3, 1), At(3, 2), At(4, 3) };
		var top = At(3, 0);

		// A drag from the centre cell (3,3) to the right moves the 4 into column 3, under the other two.
		Run("drag - 200 0", "frames 10");
		// On its way off the board a knocked-out candy is not listed: one candy a cell.
		var cells = Run("screen").Split('\n').Where(l => l.Contains("Candy ")).Select(l => l.Substring(l.LastIndexOf(" at ") + 4)).ToList();
		Assert.Equal(cells.Distinct().Count(), cells.Count);
		Run("frames 50");

		Assert.All(line, c => Assert.False(OnBoard(c)));
		Assert.Same(top, At(3, 3));
		for (int r = 0; r < 7; r++) Assert.NotNull(At(3, r));
		Assert.Equal("19", Game.txtTurn.text);
		Assert.Equal(30, Board.score);
		NoErrors();
	}

	[Fact]
	public void ASwapWithoutALineGoesBackAndCostsNoTurn()
	{
		Play(GameMode.MODE_PLAY_FEED, "F001");
		Paint();
		var a = At(0, 0);
		var b = At(1, 0);

		Assert.Contains("=> False", Run("call BoardBehaviours swapObjects 0 0 2 0"));
		Assert.Contains("=> True", Run("call BoardBehaviours swapObjects 0 0 1 0"));
		Assert.Contains("=> False", Run("call BoardBehaviours swapObjects 3 3 3 4"));
		Run("frames 30");

		Assert.Same(a, At(0, 0));
		Assert.Same(b, At(1, 0));
		Assert.Equal(20, Board.turnsLeft);
		NoErrors();
	}

	// Which special candy a line leaves on the swapped cell: 4 across a striped candy that clears its row (2), 4 down one that clears
	// its column (3; it then falls into the cleared cell below), an L an area candy (4), 5 a colour bomb (5, no colour).
	[Theory]
	[InlineData("2,5 2,6", 2, 6, 2, "0,6=4", "1,6=4", "3,6=4", "2,5=4")]
	[InlineData("1,5 2,5", 2, 6, 3, "2,3=4", "2,4=4", "2,6=4", "1,5=4")]
	[InlineData("3,6 2,6", 2, 6, 4, "0,6=4", "1,6=4", "2,5=4", "2,4=4", "3,6=4")]
	[InlineData("2,5 2,6", 2, 6, 5, "0,6=4", "1,6=4", "3,6=4", "4,6=4", "2,5=4")]
	public void LongerLinesLeaveASpecialCandy(string swap, int col, int row, int pow, params string[] cells)
	{
		Play(GameMode.MODE_PLAY_FEED, "F001");
		Paint(cells);

		Run("call BoardBehaviours swapObjects " + swap.Replace(',', ' '), "frames 20");

		Assert.Equal(pow, At(col, row).mPow);
		Assert.Equal(pow == 5 ? -1 : 4, At(col, row).mID);
		Assert.Equal(19, Board.turnsLeft);
		NoErrors();
	}

	[Fact]
	public void HitsOnCupcakesAndGoalCandiesCountWhenTheyReachTheirGoal()
	{
		Play(GameMode.MODE_PLAY_BAKING, "B001");
		var board = (BoardBakingBehaviour)Board;
		// B001: two candy colours to collect (10, 12) and 3 cupcakes, in row 4: one layer at columns 1 and 5, two at column 3.
		int g = board.getCakeLeft()[0].CollectID;
		Assert.Equal("10 12 3", Goals);
		Paint($"1,3={g}", $"2,3={g}", $"4,3={g}");

		// The line in row 3 (columns 1-3) hits the cupcakes under it: the one-layer cupcake leaves, the other loses a layer.
		Run("drag - 200 0", "frames 5");
		Assert.Equal((7, 2), (board.getCakeLeft()[0].CollectNum, board.getCakeLeft()[2].CollectNum));
		Assert.Equal("10 12 3", Goals);  // counted, still flying to their collect points
		Run("frames 60");
		Assert.Equal(("7", "2"), (Goals.Split(' ')[0], Goals.Split(' ')[2]));
		Assert.Equal(2, Object.FindObjectsOfType<CupcakeBehaviour>().Length);

		// A second hit takes the last layer of the middle cupcake.
		Paint($"2,5={g}", $"3,5={g}", $"4,5={g}");
		Run("frames 90");
		Assert.Equal(("4", "1"), (Goals.Split(' ')[0], Goals.Split(' ')[2]));
		Assert.Single(Object.FindObjectsOfType<CupcakeBehaviour>());
		NoErrors();
	}

	[Fact]
	public void AJamjarAtTheBottomAndAHitCookieAreCollected()
	{
		// B002: cream 4 (3 dropped in and one feed tile), cookies 2 (dropped in; every drop here), jam jars 2 (one at (1,0), one wave).
		Play(GameMode.MODE_PLAY_BAKING, "B002", level => level["Cookie"]["SpawnRate"] = 100);
		Assert.Equal("4 2 2", Goals);
		Paint("0,6=4", "1,6=4:3", "2,5=4");

		// The line explodes the column-striped candy under the jar: the jar falls to the bottom and is collected.
		Run("call BoardBehaviours swapObjects 2 5 2 6", "frames 120");
		Assert.EndsWith("2 1", Goals);
		var cookies = Object.FindObjectsOfType<CookieBehaviour>();
		Assert.Equal(2, cookies.Length);

		// A line beside a cookie hits it: its one layer goes and it flies to the cookie goal; the next wave's jar drops into column 4.
		var cookie = cookies.OrderBy(k => k.mRow).Last();
		Paint(Enumerable.Range(cookie.mCol + 1, 3).Select(c => c + "," + cookie.mRow + "=4").ToArray());
		Run("frames 90");
		Assert.EndsWith("1 1", Goals);
		Assert.Equal(4, Object.FindObjectOfType<JamjarBehaviour>().mCol);
		NoErrors();
	}

	[Fact]
	public void TheLastTurnsGiftReachingTheBottomWinsTheLevel()
	{
		Play(GameMode.MODE_PLAY_GIFT, "T001", level => level["Common"]["GameTurn"] = 1);
		Paint("3,6=4:3", "2,6=4", "4,5=4");

		// The column-striped candy clears column 3 under the box: it falls, lands at the bottom and flies to the gift counter.
		Run("call BoardBehaviours swapObjects 4 5 4 6");
		RunUntil(() => PlayerData.Current.rewardAcquired != null);

		Assert.Equal(new[] { 7 }, PlayerData.Current.rewardAcquired);  // a common gift box to unbox in the garden
		Assert.Null(Object.FindObjectOfType<Gift11Behaviour>());
		Assert.Null(Object.FindObjectOfType<DialogMoreTurnBehaviour>());
		RunUntil(() => Scene == "State_Simulation");
		NoErrors();
	}

	// A special candy at (1,6) in a line across row 6 clears that row, its column or the 3 x 3 around it; a colour bomb swapped with a
	// candy clears the candy's colour, two bombs the whole board.
	[Theory]
	[InlineData("row", "2,5 2,6", "0,6=4", "1,6=4:2", "2,5=4")]
	[InlineData("column", "2,5 2,6", "0,6=4", "1,6=4:3", "2,5=4")]
	[InlineData("area", "2,5 2,6", "0,6=4", "1,6=4:4", "2,5=4")]
	[InlineData("colour", "3,3 3,4", "3,3=4:5")]
	[InlineData("all", "3,3 3,4", "3,3=4:5", "3,4=5:5")]
	public void SpecialCandiesClearTheirLineOrArea(string reach, string swap, params string[] cells)
	{
		Play(GameMode.MODE_PLAY_FEED, "F001");
		Paint(cells);
		var before = new Dictionary<CandyBehaviour, (int c, int r, int id)>();
		for (int c = 0; c < 7; c++)
			for (int r = 0; r < 7; r++)
				if (At(c, r).mPow == 0) before[At(c, r)] = (c, r, At(c, r).mID);
		int colour = At(3, 4).mID;
		var s = swap.Split(' ', ',').Select(int.Parse).ToArray();
		before.Remove(At(s[0], s[1]));
		before.Remove(At(s[2], s[3]));

		// A cleared candy leaves the board (and may come back to it from the pool as a new one).
		var left = new HashSet<CandyBehaviour>();
		bool Settled()
		{
			left.UnionWith(before.Keys.Where(k => !OnBoard(k)));
			return Game.IsRunState() && Object.FindObjectsOfType<EffectBehaviour>().Length == 0 && Board.turnsLeft == 19;
		}
		Run("call BoardBehaviours swapObjects " + swap.Replace(',', ' '));
		RunUntil(Settled);
		for (int i = 0; i < 60; i++) { Run("frames 1"); Settled(); }

		foreach (var (candy, (c, r, id)) in before)
		{
			bool cleared = reach == "row" ? r == 6 : reach == "column" ? c == 1 || (r == 6 && c <= 2) : reach == "area" ? c <= 2 && r >= 5
				: reach == "colour" ? id == colour : true;
			if (cleared) Assert.True(left.Contains(candy), $"({c},{r}) should be cleared");
			else if (reach != "colour") Assert.False(left.Contains(candy), $"({c},{r}) should stay");
		}
		NoErrors();
	}

	[Fact]
	public void AColourBombWithAStripedCandyStripesAndExplodesEveryCandyOfThatColour()
	{
		Play(GameMode.MODE_PLAY_FEED, "F001");
		Paint("3,3=4:5", "3,4=5:2", "0,0=5", "6,2=5", "1,6=5");
		var fives = new[] { At(0, 0), At(6, 2), At(1, 6) };
		var striped = new HashSet<CandyBehaviour>();

		Run("call BoardBehaviours swapObjects 3 3 3 4");
		RunUntil(() =>
		{
			foreach (var f in fives) if (f.mPow == 2 || f.mPow == 3) striped.Add(f);
			return Board.turnsLeft == 19 && Game.IsRunState() && Object.FindObjectsOfType<EffectFusion53Behaviour>().Length == 0;
		});

		Assert.Equal(3, striped.Count);
		Assert.All(fives, f => Assert.False(OnBoard(f) && f.mPow > 1));
		NoErrors();
	}

	[Fact]
	public void BakingGoalsAreReadFromTheLevelAtMostThree()
	{
		var b002 = new BakingModel(Pack(Level("B002")));
		Assert.Equal(new[] { (100, 4), (102, 2), (103, 2) }, b002.CollectPieces.Select(p => (p.CollectID, p.CollectNum)));
		Assert.Equal("2", b002.Reward);

		// Candy goals come first (each a different colour); goals past the third are dropped, their settings left null.
		var level = Level("B002");
		level["Normal"] = JObject.Parse("{\"CollectNum\": [5, 6]}");
		var model = new BakingModel(Pack(level));
		Assert.Equal(new[] { 5, 6, 4 }, model.CollectPieces.Select(p => p.CollectNum));
		Assert.NotEqual(model.CollectPieces[0].CollectID, model.CollectPieces[1].CollectID);
		Assert.NotNull(model.Cream);
		Assert.Null(model.Cookie);
		Assert.Null(model.Jamjar);
	}

	void RunOutOfMoves()
	{
		Play(GameMode.MODE_PLAY_FEED, "F001", level => level["Common"]["GameTurn"] = 1);
		PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true;
		Paint("3,1=4f", "3,2=4f", "4,3=4f");
		Run("drag - 200 0", "frames 60");
	}

	[Fact]
	public void OutOfMovesFiveDiamondsBuyFiveMoreTurns()
	{
		RunOutOfMoves();
		string screen = Run("screen");
		Assert.Contains("Dialog DialogMoreTurnBehaviour", screen);
		Assert.Contains("Num: TextMesh \"2\"", screen);  // fish still to catch: 5 - the 3 of the last line

		Run("tap Buy", "frames 30");

		Assert.Equal(15, PlayerData.Current.diamond);
		Assert.Equal("15", Game.txtDiamond.text);
		Assert.Equal("5", Game.txtTurn.text);
		Assert.Null(Object.FindObjectOfType<DialogMoreTurnBehaviour>());
		Assert.Contains("=> True", Run("call BoardBehaviours swapObjects 0 0 0 1"));
		NoErrors();
	}

	[Fact]
	public void OutOfMovesWithoutDiamondsOffersTheShopAndComesBackToTheOffer()
	{
		RunOutOfMoves();
		PlayerData.Current.diamond = 3;

		Run("tap Buy", "frames 30");
		Assert.Contains("Not enough diamonds", Run("screen"));
		Run("tap btnYes", "frames 30");
		Assert.True(Engine.Find<ShopManager>().gameObject.activeSelf);
		Assert.True(BoardObject.isPauseGame);
		Assert.False(Engine.Find<DialogMoreTurnBehaviour>().gameObject.activeInHierarchy);

		Run("tap UICloseShop", "frames 30");
		Assert.False(Engine.Find<ShopManager>().gameObject.activeSelf);
		Assert.False(BoardObject.isPauseGame);
		Assert.True(Engine.Find<DialogMoreTurnBehaviour>().gameObject.activeInHierarchy);
		Assert.Equal(3, PlayerData.Current.diamond);
		Assert.Equal(0, Board.turnsLeft);
		NoErrors();
	}

	[Fact]
	public void CancellingMoreTurnsEndsTheLevelKeepingTheFishCaught()
	{
		RunOutOfMoves();
		int fish = PlayerData.Current.fish, fishing = 0;
		EventDispatcher.Instance.RegisterListener(EventID.OnFising, (sender, param) => fishing += (int)param);

		Run("tap Close");
		RunUntil(() => Scene == "State_Simulation");

		Assert.Equal(fish + 3, PlayerData.Current.fish);
		Assert.Equal(3, fishing);  // the catch reaches fishing missions
		NoErrors();
	}

	[Fact]
	public void TheBackKeyGivesTheLevelUpAndReturnsToTheGarden()
	{
		Play(GameMode.MODE_PLAY_FEED, "F001");
		PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true;

		Run("key Escape");
		RunUntil(() => Scene == "State_Simulation");
		Assert.True(GameModel.Instance.IsPlayedMatch3);
		NoErrors();
	}
}
