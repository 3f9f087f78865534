using System;
using System.IO;
using System.Linq;
using Xunit;

// SCRATCH (garden helper, to be deleted): runs /tmp/garden/explore.txt after a setup and writes the output to /tmp/garden/out.txt.
public class GardenScratch : GameTest
{
	[Fact]
	public void Explore()
	{
		if (!File.Exists("/tmp/garden/explore.txt")) return;
		var lines = File.ReadAllLines("/tmp/garden/explore.txt");
		var w = new StringWriter();
		if (lines.Length == 0 || lines[0] != "!fresh") StartNewGame();
		foreach (var l in lines)
		{
			if (l.StartsWith("!returning"))
			{
				PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true;
				PlayerData.Current.exp = 1;
				PlayerData.Save();
				UnityEngine.PlayerPrefs.Save();
				StaticState.Reset();
				Host.Commands.Boot();
				w.Write(Run("frames 1200"));
				continue;
			}
			if (l.StartsWith("!twogardens"))
			{
				var pd = PlayerData.Current;
				pd.gardens[1].isUnblock = true;
				pd.gardens[0].catList = new System.Collections.Generic.Dictionary<int, MeowProperties>();
				foreach (var k in new[] { MeowSkin.Munchkin, MeowSkin.Bombay }) { var m = new MeowProperties(k); m.gardenIndex = 0; pd.gardens[0].catList[m.id] = m; }
				pd.gardens[1].catList = new System.Collections.Generic.Dictionary<int, MeowProperties>();
				{ var m = new MeowProperties(MeowSkin.Balinese); m.gardenIndex = 1; pd.gardens[1].catList[m.id] = m; }
				pd.fishBowls.Add(new FishBowlProp { NumOfFood = 5, PosX = 6, PosY = 0, GardenIndex = 0 });
				pd.fishBowls.Add(new FishBowlProp { NumOfFood = 7, PosX = 12, PosY = 0, GardenIndex = 1 });
				pd.cats.Add(new MeowProperties(MeowSkin.Bengal));
				continue;
			}
			if (l.StartsWith("!fresh")) continue;
			if (l.StartsWith("!cat "))
			{
				var a = l.Split(' ');
				int g = int.Parse(a[1]);
				var m = new MeowProperties((MeowSkin)Enum.Parse(typeof(MeowSkin), a[2])) { level = int.Parse(a[3]), exp = int.Parse(a[4]), stomach = int.Parse(a[5]), gardenIndex = g };
				if (PlayerData.Current.gardens[g].catList == null) PlayerData.Current.gardens[g].catList = new System.Collections.Generic.Dictionary<int, MeowProperties>();
				PlayerData.Current.gardens[g].catList[m.id] = m;
				continue;
			}
			if (l.StartsWith("!capfull")) { PlayerData.Current.capacity = PanelItemBehaviour.Instance.returnTotal(); continue; }
			if (l.StartsWith("!savecopy"))
			{
				PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true; PlayerData.Current.exp = 1;
				PlayerData.Save(); Run("quit");
				var dst = "/tmp/garden/save"; if (Directory.Exists(dst)) Directory.Delete(dst, true); Directory.CreateDirectory(dst);
				foreach (var f in Directory.GetFiles(DataDir)) File.Copy(f, Path.Combine(dst, Path.GetFileName(f)));
				continue;
			}
			if (l.StartsWith("!tomorrow")) { PlayerData.Current.DailyRewardTime = GameUtils.getTomorrowTimeSecond(); continue; }
			if (l.StartsWith("!open1")) { PlayerData.Current.gardens[1].isUnblock = true; continue; }
			if (l.StartsWith("!gifts")) { PlayerData.Current.rewardAcquired = new System.Collections.Generic.List<int> { 7, 8, 9 }; continue; }
			if (l.StartsWith("!phase ")) { GameModel.Instance.FirstTimesTutorialPhaseNumber = int.Parse(l.Substring(7)); continue; }
			if (l.StartsWith("!cs ")) { w.WriteLine(Eval(l.Substring(4))); continue; }
			var line = l;
			if (SimulationInstanceBehaviour.Instance != null && SimulationInstanceBehaviour.Instance.gardenList != null)
				for (int g = 0; g < SimulationInstanceBehaviour.Instance.gardenList.Count; g++)
					for (int c = 0; c < SimulationInstanceBehaviour.Instance.gardenList[g].meowList.Count; c++)
						line = line.Replace("$g" + g + "c" + c, SimulationInstanceBehaviour.Instance.gardenList[g].meowList[c].name);
			if (PlayerData.Current != null) for (int c = 0; c < PlayerData.Current.cats.Count; c++) line = line.Replace("$inv" + c, "Cat." + PlayerData.Current.cats[c].id);
			w.WriteLine("> " + line);
			w.Write(Run(line));
		}
		File.WriteAllText("/tmp/garden/out.txt", w.ToString());
	}

	static string Eval(string what)
	{
		var s = SimulationInstanceBehaviour.Instance;
		switch (what)
		{
			case "cats": return string.Join("; ", s.gardenList.Select(g => g.mIndex + ":" + string.Join(",", g.meowList.Select(m => m.meowProperties.id + "/" + m.meowProperties.skin + "/" + m.meowState + " st" + m.meowProperties.stomach + " exp" + m.meowProperties.exp + " lv" + m.meowProperties.level)))) + " | inv " + PlayerData.Current.cats.Count;
			case "pd": var p = PlayerData.Current; return $"coin {p.coin} dia {p.diamond} lvl {p.level} exp {p.exp} fish {p.fish} taps {p.numOfTapOnCat} dr {p.DailyRewardWeek}/{p.DailyRewardDay}/{p.DailyRewardTime} bowls {p.fishBowls.Count} tut {p.HaveShowFirstTimesSimulationTutorial} screen {SimulationInstanceBehaviour.currentScreenIndex}";
			case "panel": return PanelItemBehaviour.Instance.state + " active " + PanelItemBehaviour.Instance.gameObject.activeSelf + " tab " + PanelItemBehaviour.Instance.currentTab + " donate " + (s.DonateBox != null) + " inv cats " + PlayerData.Current.cats.Count + " cloths " + string.Join(",", PlayerData.Current.clothsList.Select(c => c[0] + "." + c[1])) + " effects " + string.Join(",", PlayerData.Current.effects.Select(e => e.Key + "x" + e.Value)) + " unboxed " + PlayerData.Current.numOfUnboxedGift + " acq " + (PlayerData.Current.rewardAcquired == null ? "null" : PlayerData.Current.rewardAcquired.Count.ToString());
			case "bus": return string.Join("; ", s.busList.Select(b => b.name + "@" + b.transform.position + " mode" + b.busProperties.mode + " i" + b.busProperties.index)) + " | saved " + string.Join(",", PlayerData.Current.buspro.Select(b => b == null ? "-" : b.mode.ToString()));
			case "bowls": return string.Join("; ", UnityEngine.Object.FindObjectsOfType<FishBowlBehavior>().Select(b => b.transform.parent.name + " n" + b.prop.NumOfFood + " g" + b.prop.GardenIndex + " @" + b.transform.position)) + " | saved " + PlayerData.Current.fishBowls.Count;
			case "gardens": return string.Join("; ", s.gardenObjects.Select(g => g.name + " i" + g.mIndex + " " + g.mInfo.mID + " open " + g.mInfo.isUnblock + " cats " + g.meowList.Count + " @" + g.transform.position)) + " current " + (s.currentGarden == null ? "-" : s.currentGarden.name) + " cam " + s.cameraHolder.position;
		}
		return "?";
	}
}
