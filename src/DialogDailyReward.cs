using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// The daily reward: the week's rewards (GameModel.dailyRewardConfig[week], one a day) with the
/// days already taken ticked, and Claim for today's once its time has come
/// (PlayerData.DailyRewardTime). Coins, diamonds and fish are added at once; a cat, a cloth or a
/// toy comes in its gift box (UnboxReward). Claiming moves on to the next day
/// (SimulationInstanceBehaviour.setNextTimeReceiveDailyReward).
/// </summary>
public class DialogDailyReward : Dialog
{
	public Text[] txtDays;
	public Button btnClaim;
	public Text txtClaim;
	public Button btnClose;
	public Text txtClose;

	private Dictionary<string, object> todayReward;
	private bool isTutorial;

	protected override void Init()
	{
		base.Init();
		btnClaim.onClick.AddListener(OnTouchClaimButton);
		btnClose.onClick.AddListener(OnTouchCloseButton);
		txtClaim.text = Singleton<GameText>.Instance.TEXT_PREFAB_DAILY_REWARD_CLAIM;
		txtClose.text = Singleton<GameText>.Instance.TEXT_DAILY_REWARD_CLOSE;
	}

	public void Show(List<Dictionary<string, object>> rewards)
	{
		Show(PlayerData.Current.DailyRewardWeek, PlayerData.Current.DailyRewardDay, rewards, false);
	}

	public void Show(int week, int day, List<Dictionary<string, object>> rewards, bool tutorial)
	{
		isTutorial = tutorial;
		todayReward = day < rewards.Count ? rewards[day] : null;
		for (int i = 0; i < txtDays.Length && i < rewards.Count; i++)
		{
			object name;
			rewards[i].TryGetValue("name", out name);
			txtDays[i].text = (i < day ? "v " : string.Empty) + rewards[i]["quatity"] + " " + (name ?? rewards[i]["reward"]);
		}
		btnClaim.interactable = todayReward != null && PlayerData.Current.DailyRewardTime <= GameUtils.getCurrentTimeSecondLocalTime();
		btnClose.gameObject.SetActive(!tutorial);
	}

	public void OnTouchClaimButton()
	{
		if (todayReward == null || !btnClaim.interactable)
		{
			return;
		}

		Singleton<SoundController>.Instance.playButtonSound();
		Dictionary<string, object> reward = todayReward;
		todayReward = null;
		bool inBox = !AddAtOnce(reward);
		SimulationInstanceBehaviour simulation = SimulationInstanceBehaviour.Instance;
		simulation.setNextTimeReceiveDailyReward(0);
		hideWithAction(() =>
		{
			disable();
			if (inBox)
			{
				simulation.hideUI();
				AppManager.ShowDialog<UnboxReward>(GameConsts.DEFAULT_PREFAB_DIALOG_UNBOX_REWARD).Init(reward);
			}
			else if (isTutorial)
			{
				simulation.FinishFirstTimeTutorialPart();
			}
			else
			{
				simulation.showUI();
			}
			if (!isTutorial)
			{
				simulation.updateTimeDailyReward();
			}
		});
	}

	/// <summary>
	/// Adds coins, diamonds or fish; false for a reward that comes in a box.
	/// </summary>
	private static bool AddAtOnce(Dictionary<string, object> reward)
	{
		int quantity = Convert.ToInt32(reward["quatity"]);
		switch ((string)reward["reward"])
		{
			case "coin":
				PlayerData.Current.coin += quantity;
				EventDispatcher.Instance.PostEvent(EventID.OnEarnCoins, quantity);
				break;
			case "diamond":
				PlayerData.Current.diamond += quantity;
				break;
			case "fish":
				PlayerData.Current.fish += quantity;
				break;
			default:
				return false;
		}
		SimulationInstanceBehaviour.Instance.UpdateCoinAndDiamond();
		return true;
	}

	public override void OnTouchCloseButton()
	{
		base.OnTouchCloseButton();
		if (isTutorial)
		{
			return;
		}
		hideWithAction(() =>
		{
			disable();
			SimulationInstanceBehaviour.Instance.showUI();
		});
	}
}
