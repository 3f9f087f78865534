using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class PuzzleTests : GameTest
{
	static string Board()
	{
		var b = BoardBehaviours.Instance;
		var sb = new StringBuilder();
		for (int r = 0; r < b.boardRow; r++)
		{
			for (int c = 0; c < b.boardColumn; c++)
			{
				var o = b.getCandyScriptWithColRow(c, r);
				var g = ((GameObject[,])typeof(BoardBehaviours).GetField("objects", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(b))[c, r];
				BoardObject h = o ?? (g == null ? null : g.GetComponent<BoardObject>());
				sb.Append(h == null ? " .  " : o != null ? (o.mID < 0 ? "B" : o.mID.ToString()) + (o.mPow > 0 ? o.mPow.ToString() : " ") + (o.isfish ? "f" : " ") + " " : h.GetType().Name.Substring(0, 3) + " ");
			}
			sb.AppendLine();
		}
		return sb.ToString();
	}

	// A level of map.json played as a bus plays it: GameModel.setUpMode, then the loading screen to State_Game.
	void Play(int mode, string id)
	{
		StartNewGame();
		var map = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources/datasA/map.json")));
		var pack = map.Properties().SelectMany(p => p.Value is Newtonsoft.Json.Linq.JArray a ? a.Children().ToArray() : new[] { p.Value }).First(p => (string)p["ID"] == id);
		GameModel.Instance.setUpMode(mode, (System.Collections.Generic.Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(pack.ToString()));
		Run("call NewLoadingScreenBehaviour LoadScene State_Game", "frames 120");
	}

	// Gives every candy of the board the colour (col + 2 row) % 4 (no line anywhere), then the cells listed as "col,row=id[:pow]";
	// colours 4 and 5 are not in that pattern, so they line up only with each other.
	static void Paint(params string[] cells)
	{
		var b = BoardBehaviours.Instance;
		for (int c = 0; c < b.boardColumn; c++)
			for (int r = 0; r < b.boardRow; r++)
				Set(c, r, (c + 2 * r) % 4, 0);
		foreach (var cell in cells)
		{
			var p = cell.Split('=', ',', ':').Select(int.Parse).ToArray();
			Set(p[0], p[1], p[2], p.Length > 3 ? p[3] : 0);
		}
	}

	static void Set(int c, int r, int id, int pow)
	{
		var candy = BoardBehaviours.Instance.getCandyScriptWithColRow(c, r);
		if (candy == null) return;
		candy.InitNormal(id, c, r, BoardBehaviours.CandySkins[id], false);
		if (pow > 0) { candy.setPowerCandy(pow); candy.reveal(pow); }
	}

	static string Dump(string title) => "== " + title + "\n" + Board() + "turns " + BoardBehaviours.Instance.turnsLeft + " score " + BoardBehaviours.Instance.score + " state " + GameInstanceBehaviour.Instance.IsRunState() + "\n";

	[Fact]
	public void ExploreDrag()
	{
		Play(GameMode.MODE_PLAY_FEED, "F001");
		Paint("4,3=4", "3,1=4", "3,2=4");
		var log = Run("frames 2") + Dump("painted") + "cam " + Camera.main.orthographicSize + " " + Camera.main.transform.position + " board " + BoardBehaviours.Instance.transform.position + "\n";
		log += Run("drag - 200 0", "frames 1") + Dump("after drag right");
		log += Run("frames 60") + Dump("after 60");
		System.IO.File.WriteAllText("/tmp/pz2/drag.txt", log);
	}

	[Theory]
	[InlineData("four", "0,6=1", "1,6=1", "2,5=1", "3,6=1")]
	[InlineData("striped", "0,6=1", "1,6=1:2", "2,5=1")]
	[InlineData("area", "0,6=1", "1,6=1:4", "2,5=1")]
	[InlineData("bomb", "3,3=1:5")]
	[InlineData("bombstriped", "3,3=1:5", "3,4=2:2")]
	[InlineData("bombarea", "3,3=1:5", "3,4=2:4")]
	[InlineData("bombbomb", "3,3=1:5", "3,4=2:5")]
	[InlineData("LT", "0,6=1", "1,6=1", "2,5=1", "2,4=1", "2,3=1")]
	public void ExploreSpecial(string name, params string[] cells)
	{
		Play(GameMode.MODE_PLAY_FEED, "F001");
		Paint(cells);
		var log = Run("frames 2") + Dump("painted " + name);
		bool bomb = name.StartsWith("bomb");
		log += Run(bomb ? "call BoardBehaviours swapObjects 3 3 3 4" : "call BoardBehaviours swapObjects 2 5 2 6");
		foreach (int n in new[] { 6, 10, 20, 30, 60, 120, 300 }) log += Run("frames " + n) + Dump("after " + n);
		log += string.Join("\n", Engine.Errors);
		System.IO.File.WriteAllText("/tmp/pz2/sp-" + name + ".txt", log);
	}

	[Fact]
	public void Explore2()
	{
		Play(GameMode.MODE_PLAY_BAKING, "B001");
		var log = Board() + GameInstanceBehaviour.Instance.txtReward.text + "\n" + string.Join("\n", Engine.Errors);
		System.IO.File.WriteAllText("/tmp/pz2/explore2.txt", log);
	}

	[Fact]
	public void Explore()
	{
		StartNewGame();
		var log = Run("call BusBehaviour enable", "frames 60", "call BusInfo OnTouchPlayButton", "frames 300");
		log += Board();
		var b = BoardBehaviours.Instance;
		var f = typeof(BoardBehaviours).GetMethod("HasPossibleMove", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		log += f.Invoke(b, null) + "\n";
		var ha = (BoardObject)typeof(BoardBehaviours).GetField("hintA", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(b);
		var hb = (BoardObject)typeof(BoardBehaviours).GetField("hintB", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(b);
		log += $"swap {ha.mCol} {ha.mRow} {hb.mCol} {hb.mRow}\n";
		log += Run($"call BoardBehaviours swapObjects {ha.mCol} {ha.mRow} {hb.mCol} {hb.mRow}", "frames 5");
		log += Board();
		log += Run("frames 10");
		log += Board();
		log += Run("frames 60");
		log += Board() + b.turnsLeft + " score " + b.score + "\n";
		log += string.Join("\n", Engine.Errors);
		System.IO.File.WriteAllText("/tmp/pz2/explore.txt", log);
	}
}
