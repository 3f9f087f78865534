/*
 * Reports Google Play Games achievement progress that is computed from counters in
 * PlayerData.Current. Init makes Play Games the active Social platform, then either logs in or
 * runs CheckStatusAllAchievement. A successful Login sets isLoginSuccess and also runs that check.
 * Every report goes through UnlockAchievement, which maps the enum to an ID with GetGPGSID and
 * drops the call unless the user is authenticated and isLoginSuccess is set. The Check methods can
 * be called again at any time to re-report the current totals.
 */
using UnityEngine;
using GooglePlayGames;
using System;
using UnityEngine.SocialPlatforms;

public class AchievementController : Singleton<AchievementController>
{

    /// <summary>
    /// Set only in Login's success callback. UnlockAchievement and CheckStatusAllAchievement do
    /// nothing while it is false, even if Social.localUser is already authenticated.
    /// </summary>
    bool isLoginSuccess;

    void Start()
    {


    }

    public void Init()
    {
        // Assigned before any Social call below, so those calls go to Play Games.
        Social.Active = PlayGamesPlatform.Instance;

        if (!Social.localUser.authenticated)
        {
            Login();
        }
        else
        {
            CheckStatusAllAchievement();
        }
    }

    void Login(Action onSuccess = null, Action onFail = null)
    {
        Social.localUser.Authenticate((bool success) =>
        {

            // Order on success: onSuccess runs first, then the flag is set, then all achievements
            // are reported.
            if (success)
            {
                if (onSuccess != null)
                    onSuccess();

                isLoginSuccess = true;

                CheckStatusAllAchievement();
            }
            else
            {
                if (onFail != null)
                    onFail();
            }
        });
    }

    /// <summary>
    /// Progress is passed unchanged to Social.ReportProgress, so each caller does its own scaling;
    /// the callback receives the platform's success flag.
    /// </summary>
    public void UnlockAchievement(Achievement achievement, double progress, Action<bool> callback)
    {
        if (!Social.localUser.authenticated || !isLoginSuccess)
            return;
        Social.ReportProgress(GetGPGSID(achievement), progress, callback);
    }

    /// <summary>
    /// Maps each listed enum value to its Play Games achievement ID; a value without a case returns
    /// string.Empty.
    /// </summary>
    public string GetGPGSID(Achievement achievement)
    {
        string GPGSID = string.Empty;
        switch (achievement)
        {
            case Achievement.CAT_LOVER:
                GPGSID = "YOUR_CAT_LOVER_ACHIEVEMENT_ID";
                break;
            case Achievement.EXPLORER:
                GPGSID = "YOUR_EXPLORER_ACHIEVEMENT_ID";
                break;

            case Achievement.COSPLAYER:
                GPGSID = "YOUR_COSPLAYER_ACHIEVEMENT_ID";
                break;
            case Achievement.UNBOXING_MASTER:
                GPGSID = "YOUR_UNBOXING_MASTER_ACHIEVEMENT_ID";
                break;
            case Achievement.FISHER_MAN:
                GPGSID = "YOUR_FISHER_MAN_ACHIEVEMENT_ID";
                break;
            case Achievement.CAT_TAPPER:
                GPGSID = "YOUR_CAT_TAPPER_ACHIEVEMENT_ID";
                break;
            case Achievement.CAT_MOMMY:
                GPGSID = "YOUR_CAT_MOMMY_ACHIEVEMENT_ID";
                break;
            case Achievement.CAT_PHOTOGRAPHER:
                GPGSID = "YOUR_CAT_PHOTOGRAPHER_ACHIEVEMENT_ID";
                break;
            case Achievement.CAT_ADDICT:
                GPGSID = "YOUR_CAT_ADDICT_ACHIEVEMENT_ID";
                break;
            case Achievement.CAT_FRENZY:
                GPGSID = "YOUR_CAT_FRENZY_ACHIEVEMENT_ID";
                break;
        } 

        return GPGSID;
    }

    public void SetCollectMeowEvent()
    {
        // Counts cats held directly plus the cats in each garden, skipping null gardens and null
        // cat lists.
        int numOfCat = PlayerData.Current.cats.Count;
        for (int i = 0; i < PlayerData.Current.gardens.Count; i++)
        {
            if (PlayerData.Current.gardens[i] != null && PlayerData.Current.gardens[i].catList != null)
            {
                numOfCat += PlayerData.Current.gardens[i].catList.Count;
            }
        }
        // The same count is scaled two ways: 6 cats give 6/3*100 = 200 for CAT_LOVER and 6/15*100
        // = 40 for CAT_ADDICT.
        this.UnlockAchievement(Achievement.CAT_LOVER, numOfCat / 3f * 100, (bool result) =>
        {
        });

        //count for CAT_ADDICT
        this.UnlockAchievement(Achievement.CAT_ADDICT, numOfCat / 15f * 100, (bool result) =>
        {
        });
    }

    public void ShowAchievementUI()
    {
        if (!Social.localUser.authenticated)
        {
            Login(() => { Social.ShowAchievementsUI(); }, null);
        }
        Social.ShowAchievementsUI();
    }



    //Check achievement in simulation time
    public void CheckAchievementInSimulation()
    {
        // Tap counts are divided rather than scaled to 100: 500 taps report 50 for CAT_TAPPER and
        // 5 for CAT_FRENZY.
        this.UnlockAchievement(Achievement.CAT_TAPPER, PlayerData.Current.numOfTapOnCat / 10f, (bool result) =>
        {
        });
        this.UnlockAchievement(Achievement.CAT_FRENZY, PlayerData.Current.numOfTapOnCat / 100f, (bool result) =>
        {
        });
        // Feed and photo counts are doubled, so 50 of either reports 100.
        this.UnlockAchievement(Achievement.CAT_MOMMY, PlayerData.Current.numOfTimesToFeed * 2, (bool result) =>
        {
        });
        this.UnlockAchievement(Achievement.CAT_PHOTOGRAPHER, PlayerData.Current.numOfTimesToTakePhoto * 2, (bool result) =>
        {
        });
        SetCollectMeowEvent();
    }

    //Check achievement in time gameplay
    public void CheckAchievemtInGame()
    {
        // The fish count is reported unscaled.
        this.UnlockAchievement(Achievement.FISHER_MAN, PlayerData.Current.numOfFishCollected, (bool result) =>
        {
        });
    }

    public void CheckStatusAllAchievement()
    {
        // Nothing is reported before a successful Login.
        if (!isLoginSuccess)
            return;
        CheckAchievementInSimulation();
        CheckAchievemtInGame();

        // Counts the gardens whose isUnblock is true.
        int unlockStage = 0;
        for (int i = 0; i < PlayerData.Current.gardens.Count; i++)
        {
            if (PlayerData.Current.gardens[i].isUnblock == true)
            {
                unlockStage++;
            }
        }

        // One unlocked garden reports 0 and each further garden adds 50, so three gardens report
        // 100.
        this.UnlockAchievement(Achievement.EXPLORER, (unlockStage - 1) * 50, (bool result) =>
        {
        });

        // Float division keeps fractions: 10 clothes report 50 here, and 15 unboxed gifts report
        // 50 below.
        this.UnlockAchievement(Achievement.COSPLAYER, 100 * (PlayerData.Current.numOfClothesHasBought / 20f), (bool result) =>
        {
        });

        this.UnlockAchievement(Achievement.UNBOXING_MASTER, 100 * (PlayerData.Current.numOfUnboxedGift / 30f), (bool result) =>
        {
        });
    }
}
