/*
 * Sends gameplay, shop, purchase, tutorial and session events to the DeltaDNA SDK, and asks its
 * engagement service for announcements, switch-game notices, A/B test options and offers. Awake
 * starts the SDK, creates the offer manager and records the session start time and a package-name
 * event, so every later call depends on Awake having run. Most recorders build one GameEvent with
 * fixed parameter names and return early when tracking is off or the game runs in the editor.
 * Engagement methods run only once the SDK has started, and their callbacks act on the response.
 * The offer region hands its calls to the offer manager.
 */
using System;
using System.Collections.Generic;
using DeltaDNA;
using UnityEngine;

public class AnalyticManager : Singleton<AnalyticManager>
{
    /// <summary>
    /// Shop tabs reported by SendNewShopTab. Their numeric values are HEAD 0, FACE 1, NECK 2 and
    /// WING 4. Only the names reach the event, through ToString, so the gap at 3 never shows in the
    /// data; a cast value of 3 would be sent as "3".
    /// </summary>
    public enum ShopTap
    {
        HEAD,
        FACE,
        NECK,
        WING = 4
    }

    /// <summary>
    /// Environment key, collect URL and engage URL, all passed unchanged to StartSDK in InitDDNA.
    /// </summary>
    public const string ENVIRONMENT_KEY = "YOUR_DELTADNA_ENVIRONMENT_KEY";
    public const string COLLECT_URL = "http://collect-placeholder.deltadna.net/collect/api";
    public const string ENGAGE_URL = "http://engage-placeholder.deltadna.net";

    /// <summary>
    /// Created in InitDDNA and used by the DDNA/Offer region; it stays null until Awake has run.
    /// </summary>
    DDNAOfferManager _offerManager;

    /// <summary>
    /// Running tutorial step counter that SetTutorialEvent increments or overwrites. It starts at 0
    /// and lives only in memory, so it resets when the object is recreated.
    /// </summary>
    public int step;

    /// <summary>
    /// Start of the current measured session in seconds, from GameUtils.getCurrentTimeSecond. It is
    /// set in Awake and moved forward on each SetSessionAcount call.
    /// </summary>
    public int startTime;

    /// <summary>
    /// Sets the client version before StartSDK is called, then builds a new offer manager; a second
    /// call would replace the existing one.
    /// </summary>
    public void InitDDNA()
    {
        DDNA.Instance.ClientVersion = Version.strVersionNumber;
        DDNA.Instance.StartSDK(ENVIRONMENT_KEY, COLLECT_URL, ENGAGE_URL);
        _offerManager = new DDNAOfferManager();
    }

    /// <summary>
    /// Never returns null: a null or empty SDK user id comes back as string.Empty. The second
    /// comparison repeats what IsNullOrEmpty already checked.
    /// </summary>
    public string ReturnUserID()
    {
        if (!string.IsNullOrEmpty(DeltaDNA.DDNA.Instance.UserID) && DeltaDNA.DDNA.Instance.UserID != string.Empty)
            return DeltaDNA.DDNA.Instance.UserID;
        return string.Empty;
    }

    /// <summary>
    /// Order matters here: base.Awake runs first, then the SDK is started, so the package-name
    /// event is recorded on a running SDK. That event is not behind the AllowTrack or editor guard,
    /// so it is recorded on every Awake.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        InitDDNA();
        startTime = GameUtils.getCurrentTimeSecond();

        GameEvent evPackage = new GameEvent("fc_packageName")
            .AddParam("packageName", Application.bundleIdentifier);
        DDNA.Instance.RecordEvent(evPackage);
    }

    /// <summary>
    /// Records a purchase transaction of "Diamonds" (premium currency) in the given amount against
    /// a real-currency cost, with a fixed server name. It also attaches a snapshot of the current
    /// player's level, cats, fish, coins, diamonds and win/loss totals. Every argument has a
    /// default, so a bare call still records a transaction with empty strings and zero amounts.
    /// </summary>
    public void SetTransaction(string name = "", int amount = 0, string currencyCode = "", int cost = 0, string transactionID = "", string transactionReceipt = "", string signature = "")
    {
        // Shared guard used by most recorders in this class: nothing is sent when the player has
        // turned tracking off or when running in the Unity editor.
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;

        Transaction transaction = new Transaction(name, "PURCHASE",
            new Product().AddItem("Diamonds", "Premium Currency", amount),
            new Product().SetRealCurrency(currencyCode, cost))
            .SetServer("GOOGLE");

        // The signature parameter is added only when one was given; an empty or null signature
        // leaves it out entirely.
        if (!string.IsNullOrEmpty(signature))
            transaction.AddParam("transactionReceiptSignature", signature);


        // Player values are read when the event is built, so they show the state at the moment
        // this method is called.
        transaction.AddParam("levelInt", PlayerData.Current.Level);
        transaction.AddParam("catsOwned", PlayerData.Current.totalcats);
        transaction.AddParam("fishLeft", PlayerData.Current.fish);
        transaction.AddParam("coinLeft", PlayerData.Current.coin);
        transaction.AddParam("diamondLeft", PlayerData.Current.diamond);
        transaction.AddParam("totalWins", PlayerData.Current.TotalWins);
        transaction.AddParam("totalLosses", PlayerData.Current.TotalLoss);
        transaction.AddParam("totalHalfWins", PlayerData.Current.TotalHalfWins);
        // The receipt is attached only when it is non-empty, through SetReceipt rather than
        // AddParam.
        if (!string.IsNullOrEmpty(transactionReceipt))
            transaction.SetReceipt(transactionReceipt);

        DDNA.Instance.RecordEvent(transaction);
    }

    /// <summary>
    /// Builds a step title in one of three ways. With s = -1 the title is "TUT_" + info and the
    /// counter is not touched. With any other non-zero s the counter jumps to s. With s = 0 the
    /// counter goes up by one.
    /// </summary>
    public void SetTutorialEvent(string info = "", int s = 0)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        string step_title = string.Empty;
        // Example: info "_A" and s -1 gives "TUT__A", and step keeps its value.
        if (s == -1)
        {
            step_title = "TUT_" + info;
        }
        else
        {
            // Example: step 2, s 0 and info "_A" makes step 3 and the title "TUT_3_A". Passing s 5
            // instead sets step to 5 and gives "TUT_5_A", and the next call with s 0 gives step 6.
            if (s != 0)
                step = s;
            else
                step++;

            step_title = "TUT_" + step + info;
        }

        GameEvent ev = new GameEvent("fc_tutorial")
            .AddParam("tutorialStep", step_title);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// The level is sent as a string with a prefix; for example level 7 becomes "LEVEL_7". Most
    /// recorders below that take an int level use the same form.
    /// </summary>
    public void SetLevelUpEvent(int level)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_levelUp")
            .AddParam("levelOfUser", "LEVEL_" + level);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// Copies every key/value pair from data.ToDictionary onto the event unchanged. The parameter
    /// names therefore come from InGameAnalyticsProp, not from this class.
    /// </summary>
    public void SetMathThreeGameEndEvent(InGameAnalyticsProp data)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        var dict = data.ToDictionary();

        var ev = new GameEvent("fc_match3GameEnd");
        foreach (var item in dict)
        {
            ev.AddParam(item.Key, item.Value);
        }

        DDNA.Instance.RecordEvent(ev);
    }

    public void SetReloadMissionEvent(string type, string source)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_reloadMission")
            .AddParam("type", type)
            .AddParam("reloadSource", source);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// Coin and in-app purchase events share the same fields (type, formatted level, source,
    /// garden). Only the event name and parameter names differ.
    /// </summary>
    public void SetCoinPurchasedEvent(string type, int level, string source, string gardenName)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_coinPurchase")
            .AddParam("coinPurchaseType", type)
            .AddParam("levelOfUser", "LEVEL_" + level)
            .AddParam("coinPurchaseSource", source)
            .AddParam("gardenName", gardenName);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetInAppPurchasedEvent(string type, int level, string source, string gardenName)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_inAppPurchase")
            .AddParam("typeOfIAP", type)
            .AddParam("levelOfUser", "LEVEL_" + level)
            .AddParam("sourceIAP", source)
            .AddParam("gardenName", gardenName);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// Both costs are sent as they are given, so a purchase paid only in coins carries whatever
    /// diamond cost the caller passes, usually 0.
    /// </summary>
    public void SetClothesShopPurchasedEvent(string name, int level, int coinCost, int diamondCost)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_clothesShopPurchase")
            .AddParam("shopItemName", name)
            .AddParam("levelOfUser", "LEVEL_" + level)
            .AddParam("coinCost", coinCost)
            .AddParam("diamondCost", diamondCost);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetRewardAdsPlayEvent(string source)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_rewardedAds")
            .AddParam("rewardedAdsSource", source);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetAlbumTapEvent()
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_albumTap");
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// Reads the level from PlayerData.Current when called, rather than taking it as an argument.
    /// </summary>
    public void SetRechargeCameraEvent()
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_rechargeCamera")
            .AddParam("levelOfUser", "LEVEL_" + PlayerData.Current.Level);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetSharePhotoEvent(string action)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_sharePhoto")
            .AddParam("sharePhotoAction", action);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetTakePhotoEvent()
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_takePhoto");
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetExtendGardenEvent(string gardenName)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_extendGarden")
            .AddParam("gardenName", gardenName)
            .AddParam("levelOfUser", "LEVEL_" + PlayerData.Current.Level);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// The action is sent as a bool parameter, not as a string like most other action fields here.
    /// </summary>
    public void SetNotificationEvent(bool action)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_notification")
            .AddParam("notificationAction", action);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetFreeStuffEvent(string action)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_freeStuff")
            .AddParam("freeStuffAction", action);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// puName defaults to "NONE" when no power-up is involved. The level comes from the current
    /// player, not from an argument.
    /// </summary>
    public void SetDiamondUseEvent(int number, string source, string gardenName, string puName = "NONE")
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_diamondUsed")
            .AddParam("diamondUsedNumber", number)
            .AddParam("levelOfUser", "LEVEL_" + PlayerData.Current.Level)
            .AddParam("diamondUsedSource", source)
            .AddParam("gardenName", gardenName)
            .AddParam("puName", puName);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// This group of match-three recorders (paw, gallop, angel, more turn, full win, half win,
    /// lose) each send only the map id, and differ only in event name.
    /// </summary>
    public void SetCatPawUseEvent(string mapId)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_catPaw")
            .AddParam("match3MapID", mapId);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetCatGallopUseEvent(string mapId)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_catGallop")
            .AddParam("match3MapID", mapId);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetCatAngelUseEvent(string mapId)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_catAngel")
            .AddParam("match3MapID", mapId);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetMoreTurnUseEvent(string mapId)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_moreTurn")
            .AddParam("match3MapID", mapId);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetFullWinUseEvent(string mapId)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_fullWin")
            .AddParam("match3MapID", mapId);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetHalfWinUseEvent(string mapId)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_halfWin")
            .AddParam("match3MapID", mapId);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetLoseUseEvent(string mapId)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_lose")
            .AddParam("match3MapID", mapId);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetSignUpEvent(string context)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_facebookSignUp")
            .AddParam("facebookSignUpContext", context);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// Parameter order differs from SetDiamondUseEvent: here the item name comes second and the
    /// source is sent as "coinUsedContext".
    /// </summary>
    public void SetCoinUseEvent(int number, string items, string context, string gardenName)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_coinUse")
            .AddParam("coinUsedNumber", number)
            .AddParam("shopItemName", items)
            .AddParam("coinUsedContext", context)
            .AddParam("gardenName", gardenName);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetGetSocialEvent(string eventType)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_getSocialEvent")
            .AddParam("getSocialEventType", eventType);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetUnboxEvent(string type, string itemName)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_unbox")
            .AddParam("unboxType", type)
            .AddParam("shopItemName", itemName);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// Measures time since startTime, increments the saved session counter and records all four
    /// values. Example: startTime 1000 and now 1300 give duration 300. startTime then becomes 1300,
    /// so the next call measures from this point. The two notify parameters are accepted but not
    /// sent.
    /// </summary>
    public void SetSessionAcount(string notifyType = "None", string notifyString = "None")
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        int endTime = GameUtils.getCurrentTimeSecond();
        // No check is made for clock changes, so a clock set backwards gives a negative duration.
        int duration = endTime - startTime;
        // The counter is incremented only after the guard passes, so sessions in the editor or
        // with tracking off are not counted.
        PlayerData.Current.sessionCounter++;

        GameEvent ev = new GameEvent("fc_sessionAccount")
            .AddParam("sessionAccountStartTime", startTime)
            .AddParam("sessionAccountEndTime", endTime)
            .AddParam("sessionAccountDuration", duration)
            .AddParam("sessionAccountSessionCount", PlayerData.Current.sessionCounter);

        DDNA.Instance.RecordEvent(ev);
        // Moving the start time forward is what makes each call report a separate interval rather
        // than a total since Awake.
        startTime = endTime;
    }

    /// <summary>
    /// The shop tap and per-tab shop-show recorders each send only the current player's formatted
    /// level under a different event name. The wing tab's event is named "fc_backShopShow".
    /// </summary>
    public void SetShopTapEvent()
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_shopTap")
            .AddParam("levelOfUser", "LEVEL_" + PlayerData.Current.Level);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetFeatureShopShowEvent()
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_featureShopShow")
            .AddParam("levelOfUser", "LEVEL_" + PlayerData.Current.Level);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetHeadShopShowEvent()
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_hatShopShow")
            .AddParam("levelOfUser", "LEVEL_" + PlayerData.Current.Level);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetFaceShopShowEvent()
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_faceShopShow")
            .AddParam("levelOfUser", "LEVEL_" + PlayerData.Current.Level);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetNeckShopShowEvent()
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_neckShopShow")
            .AddParam("levelOfUser", "LEVEL_" + PlayerData.Current.Level);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetWingShopShowEvent()
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_backShopShow")
            .AddParam("levelOfUser", "LEVEL_" + PlayerData.Current.Level);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetItemPreviewEvent(string shopItemName)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_itemPreview")
            .AddParam("shopItemName", shopItemName)
            .AddParam("levelOfUser", "LEVEL_" + PlayerData.Current.Level);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// Records which recovery method was used after player data failed to load; the method string
    /// is passed through unchanged.
    /// </summary>
    public void SetFailedLoadPlayerDataEvent(string recoveryMethod)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_dataRecovery")
            .AddParam("recoveryMethod", recoveryMethod);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// Unlike most recorders, these friend and mail events take userLevel as a ready-made string
    /// and send it without the "LEVEL_" prefix.
    /// </summary>
    public void SetAskFriendsEvent(string range, string userLevel)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_sendRequest")
            .AddParam("rangeOfFriends", range)
            .AddParam("levelOfUser", userLevel);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetSendFishEvent(string userLevel)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_giveFish")
            .AddParam("levelOfUser", userLevel);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetClaimFishEvent(string userLevel)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_receiveFish")
            .AddParam("levelOfUser", userLevel);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetTapMailEvent(string userLevel)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_tapMail")
            .AddParam("levelOfUser", userLevel);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetBuyOnCatShop(string nameOfCat)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_buyCats")
            .AddParam("nameOfCat", nameOfCat);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetBuyOnToyShop(string nameOfToy)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_buyToys")
            .AddParam("nameOfToy", nameOfToy);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetBuyOnGiftShop(string nameOfBox)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_buyBox")
            .AddParam("nameOfBox", nameOfBox);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// Same event name and fields as SetMissionEvents. Only the mission id prefix differs
    /// ("XMAS_MISSION_" here, "MISSION_" there), so both kinds arrive as "fc_claimMission" and the
    /// prefix is the only way to tell them apart.
    /// </summary>
    public void SetMissionEventSpecial(int missionID, int levelClaim, int timePlay, float percentGetExp)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_claimMission")
            .AddParam("simulationMissionID", "XMAS_MISSION_" + missionID)
            .AddParam("levelOfUser", "LEVEL_" + levelClaim)
            .AddParam("timeCompleteSinceAppear", timePlay)
            .AddParam("percentExpOfUserLevel", percentGetExp);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetMissionEvents(int missionID, int levelClaim, int timePlay, float percentGetExp)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_claimMission")
            .AddParam("simulationMissionID", "MISSION_" + missionID)
            .AddParam("levelOfUser", "LEVEL_" + levelClaim)
            .AddParam("timeCompleteSinceAppear", timePlay)
            .AddParam("percentExpOfUserLevel", percentGetExp);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetStickerEvent(string stickerName)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_stickerClick")
            .AddParam("nameOfSticker", stickerName);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <param name="userLevel">User level.</param>
    /// <param name="userDiamonds">User diamonds.</param>
    /// <param name="userCoins">User coins.</param>
    /// <param name="offerName">Offer name.</param>
    public void SetBuyOfferEvents(int userLevel, int userDiamonds, int userCoins, string offerName)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_timeLimitedOffer")
            .AddParam("levelOfUser", "LEVEL_" + userLevel)
            .AddParam("currentDiamonds", userDiamonds)
            .AddParam("currentCoins", userCoins)
            .AddParam("offerName", offerName);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// This recorder and SetDoubleRewardEvent have no AllowTrack or editor guard, so they record
    /// even when tracking is off or in the editor.
    /// </summary>
    public void SetOfferConversionEvents(string offerName)
    {
        GameEvent ev = new GameEvent("fc_offerConversion")
            .AddParam("offerName", offerName);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetDoubleRewardEvent(string rewardType)
    {
        GameEvent ev = new GameEvent("fc_doubleRewardByAds")
            .AddParam("rewardType", rewardType);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SetECardEvent(int cardNumber)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_eCardSent")
            .AddParam("cardNumber", cardNumber);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// Runs the launch announcement check and the launch switch-game request together, only once
    /// the simulation tutorial has been shown. The "OnLaunch" PlayerPrefs flag is set to 1 after
    /// the first check and nothing in this class clears it, so this fires once per install rather
    /// than on every launch.
    /// </summary>
    public void CheckUpdateOnLauch()
    {
        if (PlayerPrefs.GetInt("OnLaunch", 0) == 0 && PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
        {
            CheckUpdate("checkForNewAnnouncementOnGameLaunch");
            PlayerPrefs.SetInt("OnLaunch", 1);
            EngageTransferData("showSwitchingGameOnLaunch");
        }
    }

    /// <summary>
    /// Unlike the launch variant this has no once-only flag, so both requests are sent on every
    /// resume after the simulation tutorial has been shown.
    /// </summary>
    public void CheckUpdateOnResume()
    {
        if (PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
        {
            CheckUpdate("checkForNewAnnouncementOnGameResume");
            EngageTransferData("showSwitchingGameOnResume");
        }
    }

    /// <summary>
    /// Sends the app version to the given decision point. If the reply has a heading, a message and
    /// an announcementType, it shows the update popup; the url is optional and becomes an empty
    /// string when absent. Nothing is sent until the SDK has started.
    /// </summary>
    void CheckUpdate(string decisionPoint)
    {
        if (DeltaDNA.DDNA.Instance.HasStarted)
        {
            Engagement engagement = new Engagement(decisionPoint).AddParam("clientVersion", Application.version);

            DeltaDNA.DDNA.Instance.RequestEngagement(engagement, (Dictionary<string, object> response) =>
            {
                try
                {
                    object heading;
                    response.TryGetValue("heading", out heading);

                    object message;
                    response.TryGetValue("message", out message);

                    // The indexer throws when "parameters" is missing, and the empty catch
                    // swallows that, so such a response simply shows no popup. The same catch
                    // hides any exception from ShowUpdatePopUp.
                    var param = response["parameters"] as Dictionary<string, object>;
                    object announcementType;
                    param.TryGetValue("announcementType", out announcementType);
                    object url;
                    param.TryGetValue("url", out url);

                    if (heading != null && message != null && announcementType != null)
                        Singleton<CheckUpdateAvailable>.Instance.ShowUpdatePopUp(heading.ToString(), message.ToString(), announcementType.ToString(), url != null ? url.ToString() : string.Empty);
                }
                catch { }
            });
        }
    }

    /// <summary>
    /// Asks a decision point whether to show a switch-game notice. A notice is shown only for a
    /// fresh response that has a url parameter while the simulation scene is active.
    /// </summary>
    public void EngageTransferData(string decisionPoint)
    {
        if (DeltaDNA.DDNA.Instance.HasStarted)
        {
            Engagement engagement = new Engagement(decisionPoint);

            DeltaDNA.DDNA.Instance.RequestEngagement(engagement, (Dictionary<string, object> response) =>
            {
                if (response != null)
                {
                    object isCachedResponse;
                    response.TryGetValue("isCachedResponse", out isCachedResponse);
                    // The mere presence of the isCachedResponse key makes the callback return,
                    // whatever its value, so cached responses never show a notice.
                    if (isCachedResponse != null)
                        return;

                    object heading;
                    response.TryGetValue("heading", out heading);
                    object message;
                    response.TryGetValue("message", out message);

                    object param;
                    response.TryGetValue("parameters", out param);
                    if (param != null)
                    {

                        // A direct cast with no try/catch, so a "parameters" value that is not a
                        // Dictionary<string, object> throws inside the callback.
                        var par = (Dictionary<string, object>)param;
                        object url;
                        par.TryGetValue("url", out url);
                        if (url != null && GameUtils.IsInSimulationScene())
                        {
                            // A missing heading or message becomes an empty string; only the url
                            // is required.
                            string strHeading = string.Empty;
                            string strMessage = string.Empty;
                            if (heading != null)
                                strHeading = heading.ToString();
                            if (message != null)
                                strMessage = message.ToString();
                            // The coroutine is started on this component, so it runs only while
                            // this object is active.
                            StartCoroutine(MonoSingleton<AppManager>.Instance.ShowSwitchGameNotice(strHeading, strMessage, url.ToString()));
                        }
                    }
                }

            });
        }
    }

    /// <summary>
    /// Sends the default option name "ORIGINAL" under "ab_unbox". Only a reply whose trimmed
    /// ab_unbox option exactly equals "B_OPTION" (case-sensitive) loads the reward-gift data from
    /// path B; any other reply leaves the current data in place.
    /// </summary>
    public void EngageUnboxGiftABTesting()
    {
        if (DeltaDNA.DDNA.Instance.HasStarted)
        {
            string decisionPoint = "UnboxDecisionPoint";
            string eventName = "ab_unbox";
            string optionName = "ORIGINAL";
            Engagement engagement = new Engagement(decisionPoint).AddParam(eventName, optionName);

            DeltaDNA.DDNA.Instance.RequestEngagement(engagement, (Dictionary<string, object> response) =>
            {
                if (response != null)
                {
                    object param;
                    response.TryGetValue("parameters", out param);
                    if (param != null)
                    {
                        var par = (Dictionary<string, object>)param;
                        object option;
                        par.TryGetValue("ab_unbox", out option);
                        if (option != null && string.Equals(option.ToString().Trim(), "B_OPTION"))
                        {
                            GameModel.Instance.LoadRewardGift(GameModel.Instance.DataPathB);
                        }
                    }
                }

            });
        }
    }

    /// <summary>
    /// For the B option, shop items are reloaded from path B and the featured shop from path A with
    /// false, in that order. The false flag here differs from the true passed by
    /// EngageFeatureShopABTesting.
    /// </summary>
    public void EngageShopItemABTesting()
    {
        if (DeltaDNA.DDNA.Instance.HasStarted)
        {
            string decisionPoint = "ShopConfigChangedDecisionPoint";
            Engagement engagement = new Engagement(decisionPoint);

            DeltaDNA.DDNA.Instance.RequestEngagement(engagement, (Dictionary<string, object> response) =>
            {
                if (response != null)
                {
                    object param;
                    response.TryGetValue("parameters", out param);
                    if (param != null)
                    {
                        var par = (Dictionary<string, object>)param;
                        object option;
                        par.TryGetValue("ab_shopConfig", out option);
                        if (option != null && string.Equals(option.ToString().Trim(), "B_OPTION"))
                        {
                            GameModel.Instance.LoadShopItemConfig(GameModel.Instance.DataPathB);
                            GameModel.Instance.LoadFeaturedShopConfig(GameModel.Instance.DataPathA, false);
                        }
                    }
                }

            });
        }
    }

    /// <summary>
    /// Only the B option reloads the featured shop config, from path B with true; every other reply
    /// leaves it as loaded.
    /// </summary>
    public void EngageFeatureShopABTesting()
    {
        if (DeltaDNA.DDNA.Instance.HasStarted)
        {
            string decisionPoint = "FeatureShopDecisionPoint";
            Engagement engagement = new Engagement(decisionPoint);

            DeltaDNA.DDNA.Instance.RequestEngagement(engagement, (Dictionary<string, object> response) =>
            {
                if (response != null)
                {
                    object param;
                    response.TryGetValue("parameters", out param);
                    if (param != null)
                    {
                        var par = (Dictionary<string, object>)param;
                        object option;
                        par.TryGetValue("ab_featureshop", out option);
                        if (option != null && string.Equals(option.ToString().Trim(), "B_OPTION"))
                        {
                            GameModel.Instance.LoadFeaturedShopConfig(GameModel.Instance.DataPathB, true);
                        }
                    }
                }

            });
        }
    }

    /// <summary>
    /// Reloads the cat gift rate from path B only when the trimmed ab_catGiftRate option is exactly
    /// "B_OPTION".
    /// </summary>
    public void EngageCatGiftRateABTesting()
    {
        if (DeltaDNA.DDNA.Instance.HasStarted)
        {
            string decisionPoint = "CatGiftRateDecisionPoint";
            Engagement engagement = new Engagement(decisionPoint);

            DeltaDNA.DDNA.Instance.RequestEngagement(engagement, (Dictionary<string, object> response) =>
            {
                if (response != null)
                {
                    object param;
                    response.TryGetValue("parameters", out param);
                    if (param != null)
                    {
                        var par = (Dictionary<string, object>)param;
                        object option;
                        par.TryGetValue("ab_catGiftRate", out option);
                        if (option != null && string.Equals(option.ToString().Trim(), "B_OPTION"))
                        {
                            GameModel.Instance.loadCatGiftRate(GameModel.Instance.DataPathB);
                        }
                    }
                }

            });
        }
    }

    /// <summary>
    /// Stores the result in the "Level2UserUnbox" PlayerPrefs key. It writes 1 for the B option,
    /// and 0 for a null response or one without parameters. When parameters exist but the option is
    /// not B, the stored value is left as it was. Nothing is written before the SDK has started.
    /// </summary>
    public void EngageLevel2UserABTesting()
    {
        if (DeltaDNA.DDNA.Instance.HasStarted)
        {
            string decisionPoint = "Level2UserUnboxDecisionPoint";
            Engagement engagement = new Engagement(decisionPoint);

            DeltaDNA.DDNA.Instance.RequestEngagement(engagement, (Dictionary<string, object> response) =>
            {
                if (response != null)
                {
                    object param;
                    response.TryGetValue("parameters", out param);
                    if (param != null)
                    {
                        var par = (Dictionary<string, object>)param;
                        object option;
                        par.TryGetValue("ab_unbox", out option);
                        if (option != null && string.Equals(option.ToString().Trim(), "B_OPTION"))
                        {
                            PlayerPrefs.SetInt("Level2UserUnbox", 1);
                        }
                    }
                    else {
                        PlayerPrefs.SetInt("Level2UserUnbox", 0); //not in test, set not OK for let unbox
                    }
                }
                else {
                    PlayerPrefs.SetInt("Level2UserUnbox", 0);
                }
            });
        }
    }
    #region DDNA/Offer

    /// <summary>
    /// Hands the call straight to the offer manager, like the other two methods in this region.
    /// Calling any of them before Awake has run InitDDNA hits a null manager.
    /// </summary>
    public void EngageOffer(string decisionPoint, DialogDDNAOffer dialog = null, string justUnlockGardenName = "")
    {
        _offerManager.EngageOffer(decisionPoint, dialog, justUnlockGardenName);
    }


    public void CheckCurrentOffer()
    {
        _offerManager.CheckCurrentOffer();
    }

    public bool IsLocalOffer(string decisionPoint)
    {
        return _offerManager.IsLocalOffer(decisionPoint);
    }

    #endregion
    /// <summary>
    /// The tab is sent as its enum name, for example ShopTap.WING as "WING".
    /// </summary>
    public void SendNewShopTab(ShopTap shopTap)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;

        GameEvent ev = new GameEvent("fc_newShopTap")
            .AddParam("tabOfShop", shopTap.ToString());
        DDNA.Instance.RecordEvent(ev);
    }

    public void SendTryClothes(string itemName)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;

        GameEvent ev = new GameEvent("fc_tryClothes")
            .AddParam("shopItemName", itemName);
        DDNA.Instance.RecordEvent(ev);
    }

    public void SendBuyClothes(string ItemName)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;

        GameEvent ev = new GameEvent("fc_buyClothes")
            .AddParam("shopItemName", ItemName);
        DDNA.Instance.RecordEvent(ev);
    }

    /// <summary>
    /// Records the coin and diamond totals given by the caller; nothing here checks them against
    /// the player's data.
    /// </summary>
    public void SendReceiptCash(int TotalCoin, int TotalDiamond)
    {
        if (!GameSetting.Instance.AllowTrack || Application.isEditor)
            return;
        GameEvent ev = new GameEvent("fc_receipt")
            .AddParam("totalCoin", TotalCoin)
            .AddParam("totalDiamond", TotalDiamond);
        DDNA.Instance.RecordEvent(ev);
    }
}
