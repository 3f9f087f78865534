/*
 * Offers three one-time rewards: opening a Facebook page, sharing on Twitter and rating the game.
 * Start sets fonts and localized labels and greys out each button whose PlayerPrefs flag is
 * already 1. The Facebook and Twitter handlers check that the app is installed, log analytics,
 * launch the action, hide the dialog and grey the button. Two seconds later they save the flag and
 * show a reward alert whose callbacks grant coins through OnReceiveSuccess. Rating closes the
 * dialog, saves a cat skin entry and the rated flag, and opens a market URL. A screenshot helper
 * saves captures to numbered file paths.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogFreeStuffBehaviour : Dialog
{
    /// <summary>
    /// PlayerPrefs key; 1 means the Facebook reward was taken. A missing key reads as 0, so the
    /// button starts enabled.
    /// </summary>
    private const string RECORD_FREE_STUFF_FB = "record_free_stuff_fb";
    private const string RECORD_FREE_STUFF_TW = "record_free_stuff_tw";

	private const string URL = "http://www.pawsgame.example/";

	/// <summary>
	/// Coins granted per share; OnReceiveSuccess adds this amount and posts it with OnEarnCoins.
	/// </summary>
	public const int REWARD_COIN_SHARE_SOCIAL = 500;

    public Button btnFB;
    public Button btnTW;
    public Button btnRate;

    /// <summary>
    /// Set when a capture starts, so takeScreenShot ignores further calls while it is true.
    /// </summary>
    private bool IsTakingScreenShot;


    protected override void Start()
    {
        base.Start();
		
		UnityEngine.UI.Text title = AppManager.SafeGetChildComponent<UnityEngine.UI.Text>(transform, 1, 0);
        title.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(title, Singleton<GameText>.Instance.TEXT_PREFAB_FREE_STUFF_TITLE);

        Text txtFB = btnFB.transform.GetChild(0).GetComponent<Text>();
        txtFB.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        txtFB.text = Singleton<GameText>.Instance.TEXT_PREFAB_FREE_STUFF_FACEBOOK;
        txtFB.text = "Like";

        Text txtTW = btnTW.transform.GetChild(0).GetComponent<Text>();
        txtTW.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        txtTW.text = Singleton<GameText>.Instance.TEXT_PREFAB_FREE_STUFF_TWITTER;


        Text txtRate = btnRate.transform.GetChild(0).GetComponent<Text>();
        txtRate.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        txtRate.text = Singleton<GameText>.Instance.TEXT_PREFAB_FREE_STUFF_RATE;


        // Each of the three flags is checked on its own, so any mix of buttons can start greyed
        // out.
        if (PlayerPrefs.GetInt(RECORD_FREE_STUFF_FB) == 1)
        {
           
            disableButton(btnFB);
        }

        if (PlayerPrefs.GetInt(RECORD_FREE_STUFF_TW) == 1)
        {
            disableButton(btnTW);
        }

        if (PlayerPrefs.GetInt(AppManager.RECORD_HAVE_RATED_GAME) == 1)
        {
            disableButton(btnRate);;
        }
    }

    /// <summary>
    /// Greys a button by turning off its Button component, which stops clicks while it stays
    /// visible, and tinting its image and first child's Text white at half alpha.
    /// </summary>
    private void disableButton(Button button)
    {
        button.enabled = false;
        
        var color = Color.white;
        color.a = 0.5f;
        
        button.GetComponent<Image>().color = color;
        
        var textTransform = button.transform.GetChild(0);
        
        if (textTransform != null)
            textTransform.GetComponent<Text>().color = color;
    }

    public override void OnTouchCloseButton()
    {
        Singleton<SoundController>.Instance.playButtonSound();

        hideWithAction(() =>
        {
            destroy();
            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();

        });
    }

    // facebook share
    public void OnShareFacebookClick()
    {
        Singleton<SoundController>.Instance.playButtonSound();

		// Check if facebook is installed
		if(!ShareApp.IsFacebookAppInstalled())
		{
			// Destroyed at once without the hide animation; both alert callbacks restore the
			// simulation UI.
			destroy();
			
			// Show alert
			AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_ALERT_APP_INSTALL_TITLE,Singleton<GameText>.Instance.TEXT_ALERT_FACEBOOK_APP_INSTALL,()=>{MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();},()=>{MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();});
		}
		else
		{
	        Singleton<AnalyticManager>.Instance.SetFreeStuffEvent(PurchaseItemType.FACEBOOK.ToString());
	
	        ShareApp.OpenFanpageFacebook();
	
	        // The hide starts now, while the reward below runs through AppManager after a 2f
	        // delay, so it does not depend on this dialog, which is destroyed by then.
	        hideWithAction(() =>
			               {
				destroy();
				MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
			});
			
			disableButton(btnFB);
			
			MonoSingleton<AppManager>.Instance.SafeRunAction(() =>
			                                                 {
				// The claimed flag is written only when the delayed action runs, not at click
				// time.
				PlayerPrefs.SetInt(RECORD_FREE_STUFF_FB, 1);
				PlayerPrefs.Save();
				
				MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI();
				
				// Both alert callbacks are OnReceiveSuccess, so either way the alert is closed
				// grants the coins.
				AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_REWARD_TITLE,Singleton<GameText>.Instance.TEXT_REWARD_SHARE_DESC,OnReceiveSuccess,OnReceiveSuccess);

			},2f);
		}
    }

    /// <summary>
    /// Adds 500 coins, posts the earn event, saves player data, refreshes the coin display with its
    /// flag set to true, then shows the simulation UI.
    /// </summary>
    private void OnReceiveSuccess()
    {
        PlayerData.Current.coin += REWARD_COIN_SHARE_SOCIAL;
        EventDispatcher.Instance.PostEvent(EventID.OnEarnCoins,REWARD_COIN_SHARE_SOCIAL);
        PlayerData.Save();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.updateCoin(true);
        MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
    }

    // twitter sharing
    public void OnShareTweetClick()
    {
        Singleton<SoundController>.Instance.playButtonSound();
		
		// Check if twitter is installed
		if(!ShareApp.IsTwitterAppInstalled())
		{
			// Same not-installed handling as Facebook: destroy at once and show an alert that
			// restores the UI.
			destroy();
			
			// Show alert
			AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_ALERT_APP_INSTALL_TITLE,Singleton<GameText>.Instance.TEXT_ALERT_TWITTER_APP_INSTALL,()=>{MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();},()=>{MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();});
		}
		else
		{
	        Singleton<AnalyticManager>.Instance.SetFreeStuffEvent(PurchaseItemType.TWITTER.ToString());
	
	        // Shares the localized title and message with the URL constant as the link.
	        ShareApp.Share(ShareApp.ShareAppProvider.TWITTER, Singleton<GameText>.Instance.TEXT_SHARE_SOCIAL_TITLE,
	        	Singleton<GameText>.Instance.TEXT_SHARE_SOCIAL_MESSAGE,
	            string.Empty, URL, true, false);
	
	        hideWithAction(() =>
			               {
				destroy();
				MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
			});

			disableButton(btnTW);
			
			// Same delayed reward flow as Facebook, using the Twitter flag.
			MonoSingleton<AppManager>.Instance.SafeRunAction(() =>
			                                                 {
				PlayerPrefs.SetInt(RECORD_FREE_STUFF_TW, 1);
				PlayerPrefs.Save();
				
				MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI();
				
				AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_REWARD_TITLE,Singleton<GameText>.Instance.TEXT_REWARD_SHARE_DESC,OnReceiveSuccess,OnReceiveSuccess);
			},2f);
		}
    }

    /// <summary>
    /// Unlike the share handlers, there is no app check or delay before the flag is saved; the
    /// reward and flag are written at click time.
    /// </summary>
    public void OnRateClick()
    {
        OnTouchCloseButton();

        disableButton(btnRate);

        // Saves the cat entry for this skin with value 1 before the rated flag is stored.
        UnboxReward.SaveCatData(MeowSkin.Balinese.ToString(), 1);
        PlayerPrefs.SetInt(AppManager.RECORD_HAVE_RATED_GAME, 1);
        PlayerPrefs.Save();

        Singleton<AnalyticManager>.Instance.SetFreeStuffEvent(PurchaseItemType.RATING.ToString());

        // The thank-you alert is scheduled two seconds out, while the URL below opens right away.
        MonoSingleton<AppManager>.Instance.SafeRunAction(() =>
        {
            AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_DIALOG_THANK_FOR_RATING_TITLE, Singleton<GameText>.Instance.TEXT_DIALOG_THANK_FOR_RATING_DES);

        }, 2f);

        Application.OpenURL("market://details?id=com.example.pawsgame");
    }

    /// <summary>
    /// Captures the screen through AppManager with a 1f argument, saves the texture to a fresh
    /// numbered path, then passes that path to action once the save callback fires.
    /// </summary>
    private void takeScreenShot(System.Action<string> action)
    {
        if (IsTakingScreenShot)
        {
            return;
        }

        IsTakingScreenShot = true;


        MonoSingleton<AppManager>.Instance.TakeScreenshotWithReadPixel((Texture2D result) =>
        {
            string fullpath = this.getScreenShotPath();

            MonoSingleton<AppManager>.Instance.SaveFile(result, fullpath, () =>
            {
                action(fullpath);
            });
        }, 1f);
    }

    // gen path for screenShot
    private string getScreenShotPath()
    {
        // The counter increases before the path is built: if it was 0, it becomes 1 and the file
        // is screenshot1.png under SavePath.
        PlayerData.Current.numofscreenshot++;
        return GameUtils.SavePath + "/screenshot" + PlayerData.Current.numofscreenshot + ".png";
    }



}
