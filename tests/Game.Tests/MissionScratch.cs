using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class MissionScratch : GameTest
{
	readonly ITestOutputHelper o;
	public MissionScratch(ITestOutputHelper o) { this.o = o; }
	void R(params string[] l) { foreach (var x in l) o.WriteLine("> " + x + "\n" + Run(x)); }
	void Where() { var sim = MonoSingleton<SimulationInstanceBehaviour>.Instance; o.WriteLine("screen=" + SimulationInstanceBehaviour.currentScreenIndex + " garden=" + (sim.currentGarden ? sim.currentGarden.name + " unblock=" + sim.currentGarden.mInfo.isUnblock : "null") + " cam=" + Camera.main.transform.position + " bowl=" + GameObject.Find("foodBowl").transform.position); }
	void Pd() { var p = PlayerData.Current; o.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(new { p.coin, p.diamond, p.fish, p.exp, p.Level, p.CurrentMissionActive, p.waitingForClaimMission, p.missionComplete, p.currentItemProcess, p.CurrentSpecialMissionActive, p.WaitingForSpecialClaimMission, p.MissionSpecialComplete })); }
	void Rows() { foreach (var l in UnityEngine.Object.FindObjectsOfType<LayoutControl>()) o.WriteLine(l.name + " active=" + l.gameObject.activeInHierarchy + " id=" + (l.Items?.id) + " scale=" + l.transform.localScale); o.WriteLine("first=" + UnityEngine.Object.FindObjectOfType<LayoutControl>()?.name); }
	void Relaunch() { Run("quit"); StaticState.Reset(); Host.Commands.Boot(); Run("frames 600"); }

	[Fact]
	public void Scratch()
	{
		StartNewGame();
		Where();
		PlayerData.Current.HaveShowFirstTimesSimulationTutorial = true;
		Run("call PlayerData Save");
		Relaunch();
		Where();
		R("tap btnClose");
		var cat = UnityEngine.Object.FindObjectsOfType<MeowBehaviour>().First().name;
		for (int k = 0; k < 10; k++) Run("tap " + cat);
		R("tap btnMission", "frames 30");
		Rows();
		R("call LayoutControl DoSkipMission", "frames 30");
		Pd(); Rows();
		R("tap btnClaimReady", "frames 150");
		Pd(); Rows();
		R("call LayoutControl DoSkipMission", "frames 90");
		Pd(); Rows();
	}
}
