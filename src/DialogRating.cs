using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Rate the game" prompt (AppManager.ShowRating). Rate opens the store page and records that the
/// player rated (AppManager.RECORD_HAVE_RATED_GAME), after which no prompt is offered again; Later,
/// close and the back key just close it. Level prompts come at levels 3 and 5, once each.
/// </summary>
public class DialogRating : Dialog
{
	private static readonly int[] RATE_LEVELS = { 5, 3 };

	public Text txtRate;
	public Text txtLater;
	public Button btnRate;
	public Button btnLater;

	public static bool HaveUserFinishRatingGame()
	{
		return PlayerPrefs.GetInt(AppManager.RECORD_HAVE_RATED_GAME) == 1;
	}

	/// <summary>
	/// The level whose prompt is due (the player reached it and it was never shown), else 0.
	/// </summary>
	public static int CheckRattingAtLevel()
	{
		if (PlayerData.Current == null || HaveUserFinishRatingGame())
			return 0;

		foreach (int level in RATE_LEVELS)
		{
			if (PlayerData.Current.Level >= level && PlayerPrefs.GetInt("record_rate_level_" + level) != 1)
				return level;
		}
		return 0;
	}

	public static void ShowRateDialogAtLevel(int level)
	{
		if (level <= 0 || HaveUserFinishRatingGame())
			return;

		MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(false, true);
		AppManager.ShowRating("record_rate_level_" + level);
	}

	protected override void Awake()
	{
		base.Awake();
		if (btnRate != null)
			btnRate.onClick.AddListener(OnTouchRateButton);
		if (btnLater != null)
			btnLater.onClick.AddListener(OnTouchCloseButton);
	}

	protected override void Init()
	{
		base.Init();
		AppManager.SafeSetText(txtRate, Singleton<GameText>.Instance.TEXT_PREFAB_FREE_STUFF_RATE);
		AppManager.SafeSetText(txtLater, Singleton<GameText>.Instance.TEXT_DIALOG_NOT_NOW);
	}

	public void OnTouchRateButton()
	{
		PlayerPrefs.SetInt(AppManager.RECORD_HAVE_RATED_GAME, 1);
		PlayerPrefs.Save();
		Application.OpenURL("market://details?id=" + GameConsts.DEFAULT_PACKAGE_NAME);
		closeWithAction(() => MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI());
	}

	public override void OnTouchCloseButton()
	{
		closeWithAction(() => MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI());
	}
}
