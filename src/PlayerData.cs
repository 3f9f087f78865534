/*
 * Holds one player's whole save state in a single serializable object, kept in the static Current,
 * and moves it between several stores: a DES-encrypted BinaryFormatter file, a verified copy of
 * that file, a JSON string in PlayerPrefs, a JSON transfer payload, and byte or base64 payloads
 * from sync services. Save writes every store from Current, and the loaders fall through from the
 * main file to the file copy, then the JSON copy, then a compensation profile. Every loader
 * assigns Current. After loading, CheckToysValid and CheckDataValid prune unknown toy effects and
 * replace null collections that a stored payload may lack.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Serialization;
using System.Linq;

/// <summary>
/// BinaryFormatter only accepts types marked serializable, so every field type here must be
/// serializable too. That includes BusProperties, MapPlay, GardenInfo, MeowProperties and
/// FishBowlProp.
/// </summary>
[System.Serializable]
public class PlayerData
{
    /// <summary>
    /// The one shared live profile. Save reads it, and every load, recovery and restore path
    /// replaces it. The parameterless constructor also assigns itself here, so building any
    /// PlayerData that way silently replaces the current profile.
    /// </summary>
    public static PlayerData Current;
    public int level;
    public int exp;
    public int coin;
    public int upgradePoint;
    public int fish;
    public float buff;
    public int diamond;
    public int numOfUpgradeStorage;
    public int capacity;
    public string gardenname;
    public int powerupbreak;
    public int powerupclear;
    public int powerupdestroy;
    public int currentmapfeed;
    public int currentmapgift;
    public int currentmaplocket;
    public int currentmapbaking;
    /// <summary>
    /// The constructor leaves this null, so code that reads it must allow for a missing bus list.
    /// </summary>
    public BusProperties[] buspro;
    public List<MapPlay> mapplays;
    public int timerefreshbus;
    public int battery;
    public int timerefreshbattery;
    public List<GardenInfo> gardens;
    public List<MeowProperties> cats;
    /// <summary>
    /// Maps a clothing category to an inner map of item name to an int. The constructor seeds the
    /// categories Face, Head, Neck and Wings, and only Head starts with one entry, Worker = 1.
    /// </summary>
    public Dictionary<string, Dictionary<string, int>> cloths;
    /// <summary>
    /// Holds category/item string pairs. By default it holds the single pair matching the seeded
    /// Head/Worker entry in cloths.
    /// </summary>
    public List<string[]> clothsList;
    /// <summary>
    /// CheckToysValid rebuilds effectsList from these keys after dropping any key that
    /// GameModel.Instance.Toys does not contain.
    /// </summary>
    public Dictionary<string, int> effects;
    public List<string> effectsList;
    public Dictionary<string, int> listEffectNotice;
    public Dictionary<string, Dictionary<string,int>> listClothNotice;
    public List<FishBowlProp> fishBowls;
    public List<int> imagesTutorial;
    public int timesLoadMatchThreeGame;
    public List<int> timesUsedSpeacalSwapAndPowerup;
    public bool HaveShowFirstTimesSimulationTutorial;
    public bool HaveSelectLanguage;
    public bool HavePurchasedUnlimitStorage;
    public bool HavePurchasedNoAds;
    public bool HavePurchasedSomeThing;
    public int DailyRewardWeek;
    public int DailyRewardDay;
    public int DailyRewardTime;
    public int DailyRewardTimeToPush;
    public Dictionary<string,string> randomFeaturedCat;
    public List<string> listShopItemChecked;
    public List<string> listFeaturedMeowChecked;
    public int numofnewitemunlocked;
    public int featuredshophasrefresh;
    public int sessionCounter;
    public int numOfClothesHasBought;
    public int numOfUnboxedGift;
    public int numOfFishCollected;
    public int numOfTapOnCat;
    public int numOfTimesToFeed;
    public int numOfTimesToTakePhoto;
    public int numofscreenshot;
    public int numofshare;
    public List<int> rewardAcquired;
    public List<int> missionComplete;
    public List<int> waitingForClaimMission;
    public List<int> CurrentMissionActive;
    public List<int> MissionSpecialComplete;
    public List<int> WaitingForSpecialClaimMission;
    public List<int> CurrentSpecialMissionActive;
    public string IdList;
    public Dictionary<string, int> currentItemProcess;
    public List<int> actionCompleted;
    public bool IsTouchHalloweenPack;
    public bool IsCompletedXmasMission;
    public List<string> listRewardIdFromDeepLink;
    public bool IsSpecialMissionExpired;

    public string IdListSpecial = string.Empty;

    /// <summary>
    /// OptionalField lets BinaryFormatter read streams that lack these fields. A missing field is
    /// left at its type default, so references stay null and numbers stay 0.
    /// </summary>
    [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
    public int TotalWins;

    [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
    public int TotalLoss;

    [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
    public int TotalHalfWins;

    [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
    public string TypeMissionSespecial = string.Empty;

    [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
    public int totalcats = 0;

    [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
    public bool isLoginedC4;

    [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
    public int GardenTypeId = 0;

    [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
    public List<int> GardernUnlock;

    /// <summary>
    /// BinaryFormatter builds objects without running field initializers, so this can still be null
    /// after a binary load. That is why SyncData and CheckDataValid test it.
    /// </summary>
    [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
    public Dictionary<int, int> MewoInDirty = new Dictionary<int, int>();

    [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
    public List<FishBowlProp> fishBowlsSkyGarden;

    [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
    public int LastID = 0;

    /// <summary>
    /// Json.NET uses this empty constructor for every JSON load. It skips the GameModel and
    /// GameText lookups and does not assign Current. Fields missing from the JSON keep their
    /// declared initializers or defaults, and the bool argument gets false because no property
    /// matches it.
    /// </summary>
    [Newtonsoft.Json.JsonConstructor]
    public PlayerData(bool json) 
    {

    }

    /// <summary>
    /// Builds a brand-new profile. It reads start values from GameModel.Instance and the default
    /// garden name from GameText, so both singletons must exist before any default profile is
    /// created.
    /// </summary>
    public PlayerData()
    {
        level = 1;
        exp = 0;
        currentmapfeed = 0;
        currentmapgift = 0;
        currentmaplocket = 0;
        currentmapbaking = 0;
        powerupbreak = GameModel.Instance.START_POWERUP_BREAK;
        powerupclear = GameModel.Instance.START_POWERUP_CLEAR;
        powerupdestroy = GameModel.Instance.START_POWERUP_DESTROY;
        coin = GameModel.Instance.START_COIN;
        upgradePoint = 0;
        buff = 1;
        fish = 120;
        diamond = GameModel.Instance.START_DIAMOND;
        capacity = GameModel.Instance.START_CAPACITY;
        numofscreenshot = 0;
        numofshare = 0;
        buspro = null;
        timerefreshbus = 0;
        battery = 3;
        timerefreshbattery = 0;
        HavePurchasedUnlimitStorage = false;
        mapplays = new List<MapPlay>();
        // This needs gardenConfigs to have at least six entries, because it writes to gardens[5].
        createDefaultGarden();
        cats = new List<MeowProperties>();
        // The starting wardrobe has four categories, and only Head has an item.
        cloths = new Dictionary<string, Dictionary<string, int>>() { 
            { "Face", new Dictionary<string, int>() }, { "Head" , new Dictionary<string, int>{{ "Worker" ,1} }}, 
            { "Neck", new Dictionary<string, int>() }, { "Wings", new Dictionary<string, int>() } };
        clothsList = new List<string[]>(){
            new string[]{"Head" , "Worker"}};
        effects = new Dictionary<string, int>();
        effectsList = new List<string>();
        randomFeaturedCat = new Dictionary<string, string>();
        listShopItemChecked = new List<string>();
        listFeaturedMeowChecked = new List<string>();
        listEffectNotice = new Dictionary<string, int>();
        listClothNotice = new Dictionary<string, Dictionary<string, int>>();
        HaveShowFirstTimesSimulationTutorial = false;
        imagesTutorial = new List<int>();
        // This seeds indices 0 through 8, nine entries. The next loop seeds nine zero counters.
        for (int i = 0; i < 9; i++)
        {
            imagesTutorial.Add(i);
        }

        timesUsedSpeacalSwapAndPowerup = new List<int>();
        for (int i = 0; i < 9; i++)
        {
            timesUsedSpeacalSwapAndPowerup.Add(0);
        }
        DailyRewardWeek = 0;
        DailyRewardDay = 0;
        DailyRewardTime = 0;
        DailyRewardTimeToPush = 0;
        gardenname = Singleton<GameText>.Instance.TEXT_DEFAULT_GARDEN_NAME;
        fishBowls = new List<FishBowlProp>();
        missionComplete = new List<int>();
        waitingForClaimMission = new List<int>();
        CurrentMissionActive = new List<int>();
        // Eight progress counters. SyncData and CheckDataValid rebuild the same eight keys when
        // this is null, so any change to the key set must be made in all three places.
        currentItemProcess = new Dictionary<string, int>()
	    {
		    {"UNBOX", 0},
            {"EARNCOINS", 0},
            {"TAPCAT", 0},
            {"FEEDCATS", 0},
            {"FISHING", 0},
            {"TOY", 0},
            {"COLLECT", 0},
            {"SPECIAL_TOY",0}
	    };
        actionCompleted = new List<int>();
        MissionSpecialComplete = new List<int>();
        WaitingForSpecialClaimMission = new List<int>();
        CurrentSpecialMissionActive = new List<int>();
        listRewardIdFromDeepLink = new List<string>();
        GardernUnlock = new List<int>();
        fishBowlsSkyGarden = new List<FishBowlProp>();
        IdList = string.Empty;
        IdListSpecial = string.Empty;
        // This runs before the last few fields are set, so Current already points at this object
        // while the constructor is still finishing.
        Current = this;
        TotalHalfWins = 0;
        TotalLoss = 0;
        TotalWins = 0;
        totalcats = 0;
        GardenTypeId = 0;
        MewoInDirty = new Dictionary<int, int>();
    }

    /// <summary>
    /// The getter clamps as well as the setter, because the loaders write the raw level field
    /// directly. For example, a stored level of MAX_LEVEL + 2 reads back as MAX_LEVEL.
    /// </summary>
    public int Level
    {
        get 
        {
            if (level >= GameConsts.MAX_LEVEL)
            {
                return GameConsts.MAX_LEVEL;
            }

            return level;
        }
        set
        {
            // The value is stored first and then capped. Assigning MAX_LEVEL + 5 leaves level
            // equal to MAX_LEVEL, while values below the cap, including 0 or negatives, pass
            // through unchanged.
            level = value;
            if (level >= GameConsts.MAX_LEVEL)
            {
                level = GameConsts.MAX_LEVEL;
            }
        }
    }

    /// <summary>
    /// Creates one locked GardenInfo per entry in gardenConfigs, with the entry's position as its
    /// id and 5 as the last constructor argument. It then opens two of them.
    /// </summary>
    private void createDefaultGarden()
    {
        gardens = new List<GardenInfo>(); 
        List<string> GardenConfigs = GameModel.Instance.gardenConfigs;
        GardenInfo newgarden;
        for (int i = 0; i < GardenConfigs.Count; i++)
        {
            newgarden = new GardenInfo(i, GardenConfigs[i], null, false,null, 5);
            gardens.Add(newgarden);
        }
        // Index 0 and index 5 start unlocked. With fewer than six configs, index 5 throws
        // ArgumentOutOfRangeException.
        gardens[0].isUnblock = true;
        gardens[5].isUnblock = true;
        // Garden 5 starts with one cat, an Exotic of COMMON rate, keyed by the id that
        // MeowProperties assigns.
        gardens[5].catList = new Dictionary<int, MeowProperties>();
        MeowSkin type = MeowSkin.Munchkin;
        MeowRate rate = MeowRate.COMMON;
        type = MeowSkin.Exotic;
        rate = MeowRate.COMMON;
        MeowProperties member = new MeowProperties(type, rate, false, 5);
        gardens[5].catList.Add(member.id, member);
    }

    /// <summary>
    /// Brings a loaded profile's garden list up to the size of the current gardenConfigs. Existing
    /// gardens are kept as they are, and a null list gets the full default set.
    /// </summary>
    public void VersionDataAdd()
    {
        if (gardens != null)
        {
            List<string> GardenConfigs = GameModel.Instance.gardenConfigs;
            // Only the missing tail is appended. For example, with 4 stored gardens and 7 configs,
            // indices 4, 5 and 6 are created.
            if (gardens.Count < GardenConfigs.Count)
            {
                for (int i = gardens.Count; i < GardenConfigs.Count; i++)
                {
                    GardenInfo newgarden;
                    newgarden = new GardenInfo(i, GardenConfigs[i], null, false,null, 5);
                    gardens.Add(newgarden);
                    // Index 5 gets the same unlock and starter cat as in createDefaultGarden, but
                    // only when this call creates it.
                    if (i == 5)
                    {
                        gardens[i].isUnblock = true;
                        gardens[i].catList = new Dictionary<int, MeowProperties>();
                        MeowSkin type = MeowSkin.Munchkin;
                        MeowRate rate = MeowRate.COMMON;
                        type = MeowSkin.Exotic;
                        rate = MeowRate.COMMON;
                        MeowProperties member = new MeowProperties(type, rate, false, 5);
                        gardens[i].catList.Add(member.id, member);
                    }
                }
            }
        }
        else
        {
            createDefaultGarden();
        }
    }
    
    /// <summary>
    /// Serializes data with BinaryFormatter through a DES encryptor into FilePath. FileMode.Create
    /// truncates an existing file, so the old save is gone as soon as the stream opens. The same
    /// key and IV appear in Load, RecoveryData and BackupSaveFile, and all four must match for the
    /// file to decode.
    /// </summary>
    public static void Save(PlayerData data)
    {
        byte[] key = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
        byte[] iv = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
        // Disposing the CryptoStream flushes the final padded block. The file is only complete
        // once the inner using block ends.
        using (FileStream fs = new FileStream(FilePath(), FileMode.Create, FileAccess.Write))
        {
            using (CryptoStream cs = new CryptoStream(fs, cryptic.CreateEncryptor(key, iv), CryptoStreamMode.Write))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Serialize(cs, data);
                cs.Close();
            }
            fs.Close();
        }
    }

    /// <summary>
    /// Does nothing when no profile is loaded. Otherwise it writes Current to every store in a
    /// fixed order.
    /// </summary>
    public static void Save()
    {
        if (Current == null)
        {
            return;
        }

        // The binary copy goes to the sync service before the local file is written.
        AndroidSync.AndroidService.SaveGame(GameUtils.ObjectToByteArray(Current));
        Save(Current);
        // BackupSaveFile copies the file that was just written. It therefore has to run after
        // Save(Current), or the copy would hold the previous state.
        BackupSaveFile();
        SecondaryBackup();
    }

    /// <summary>
    /// Keeps a JSON copy of Current under the PlayerPrefs key "SecondBackup".
    /// RecoveryFromSecondaryBackup reads it back.
    /// </summary>
    static void SecondaryBackup()
    {
        if (Current != null)
        {
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(Current);
            PlayerPrefs.SetString("SecondBackup", json);
        }
    }

    /// <summary>
    /// This is the last step before compensation. It loads the JSON copy, clamps the level, saves
    /// the result to every store and then validates it. If the key is missing, it grants the
    /// compensation profile instead.
    /// </summary>
    static void RecoveryFromSecondaryBackup()
    {
        if (PlayerPrefs.HasKey("SecondBackup"))
        {
            // If the stored string deserializes to null, the next line throws. The exception goes
            // to the caller, and in RecoveryData that leads on to the compensation path.
            Current = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("SecondBackup"));

            if (Current.level >= GameConsts.MAX_LEVEL)
            {
                Current.level = GameConsts.MAX_LEVEL;
            }

            // Save runs before the two checks below, so their changes stay in memory until the
            // next save.
            Save();

            // Collections that were missing from the JSON stay null. CheckDataValid replaces the
            // null mission and progress lists afterward.
            CheckToysValid();
            CheckDataValid();
            PlatformDialog.SetButtonLabel("OK");
            PlatformDialog.Show("Oops", Singleton<GameText>.Instance.DATA_RECOVERY_REVERT, PlatformDialog.Type.SubmitOnly, () => { Singleton<AnalyticManager>.Instance.SetFailedLoadPlayerDataEvent("BACKUP"); });
        }
        else
        {
            // With no JSON copy, the player gets the compensation profile.
            BonusRewardForUserGetInterupData();
        }
    }

    /// <summary>
    /// Turns a sync byte payload into a PlayerData and replaces any null collections that the
    /// stream lacked. It does not assign Current or clamp the level. A payload that is not a
    /// PlayerData makes data null, and the first null check then throws, so callers must catch
    /// that.
    /// </summary>
    public static PlayerData SyncData(byte[] Data)
    {
        // The "as" cast yields null rather than an exception when the object has another type.
        PlayerData data = GameUtils.ByteArrayToObject(Data) as PlayerData;
        if (data.missionComplete == null)
        {
            data.missionComplete = new List<int>();
        }
        if (data.waitingForClaimMission == null)
        {
            data.waitingForClaimMission = new List<int>();
        }
        if (data.CurrentMissionActive == null)
        {
            data.CurrentMissionActive = new List<int>();
        }
        if (data.CurrentSpecialMissionActive == null)
        {
            data.CurrentSpecialMissionActive = new List<int>();
        }
        if (data.WaitingForSpecialClaimMission == null)
        {
            data.WaitingForSpecialClaimMission = new List<int>();
        }
        if (data.MissionSpecialComplete == null)
        {
            data.MissionSpecialComplete = new List<int>();
        }
        if (data.currentItemProcess == null)
        {
            data.currentItemProcess = new Dictionary<string, int>() 
		    {
			    {"UNBOX", 0},
                {"EARNCOINS", 0},
                {"TAPCAT", 0},
                {"FEEDCATS", 0},
                {"FISHING", 0},
                {"TOY", 0},
                {"COLLECT",0},
                {"SPECIAL_TOY",0}
		    };
        }
        else
        {
            // An existing dictionary gets only the two newer keys. Other missing keys, such as
            // "TOY", are not added back.
            if (!data.currentItemProcess.ContainsKey("COLLECT"))
            {
                data.currentItemProcess.Add("COLLECT", 0);
            }
            if (!data.currentItemProcess.ContainsKey("SPECIAL_TOY"))
            {
                data.currentItemProcess.Add("SPECIAL_TOY", 0);
            }
        }
        if (data.actionCompleted == null)
        {
            data.actionCompleted = new List<int>();
        }
        if (object.ReferenceEquals(data.GardernUnlock, null))
        {
            data.GardernUnlock = new List<int>();
        }
        if (data.MewoInDirty == null)
            data.MewoInDirty = new Dictionary<int, int>();

        if (data.fishBowlsSkyGarden == null)
            data.fishBowlsSkyGarden = new List<FishBowlProp>();

        return data;
    }

    /// <summary>
    /// Does the same as the byte overload, but decodes a base64 string through
    /// GameUtils.DeserializeBase64. A null or foreign payload throws at the first field access in
    /// the same way.
    /// </summary>
    public static PlayerData SyncData(string Data)
    {
        PlayerData data = GameUtils.DeserializeBase64(Data) as PlayerData;
        if (data.missionComplete == null)
        {
            data.missionComplete = new List<int>();
        }
        if (data.waitingForClaimMission == null)
        {
            data.waitingForClaimMission = new List<int>();
        }
        if (data.CurrentMissionActive == null)
        {
            data.CurrentMissionActive = new List<int>();
        }
        if (data.CurrentSpecialMissionActive == null)
        {
            data.CurrentSpecialMissionActive = new List<int>();
        }
        if (data.WaitingForSpecialClaimMission == null)
        {
            data.WaitingForSpecialClaimMission = new List<int>();
        }
        if (data.MissionSpecialComplete == null)
        {
            data.MissionSpecialComplete = new List<int>();
        }
        if (data.currentItemProcess == null)
        {
            data.currentItemProcess = new Dictionary<string, int>() 
		    {
			    {"UNBOX", 0},
                {"EARNCOINS", 0},
                {"TAPCAT", 0},
                {"FEEDCATS", 0},
                {"FISHING", 0},
                {"TOY", 0},
                {"COLLECT",0},
                {"SPECIAL_TOY",0}
		    };
        }
        else
        {
            if (!data.currentItemProcess.ContainsKey("COLLECT"))
            {
                data.currentItemProcess.Add("COLLECT", 0);
            }
            if (!data.currentItemProcess.ContainsKey("SPECIAL_TOY"))
            {
                data.currentItemProcess.Add("SPECIAL_TOY", 0);
            }
        }
        if (data.actionCompleted == null)
        {
            data.actionCompleted = new List<int>();
        }
        if (object.ReferenceEquals(data.GardernUnlock, null))
        {
            data.GardernUnlock = new List<int>();
        }
        if (data.MewoInDirty == null)
            data.MewoInDirty = new Dictionary<int, int>();

        if (data.fishBowlsSkyGarden == null)
            data.fishBowlsSkyGarden = new List<FishBowlProp>();

        return data;
    }

    /// <summary>
    /// Replaces Current with a synced byte payload. Any failure is swallowed and leaves Current
    /// unchanged.
    /// </summary>
    public static void LoadFromData(byte[] Data)
    {
        try
        {
            Current = SyncData(Data);
        }
        catch { }
    }

    /// <summary>
    /// Uses a pending JSON payload under "TransferData" when one exists, and otherwise does a
    /// normal Load. The payload is consumed only once: the key is deleted whether it loads or
    /// fails.
    /// </summary>
    public static void LoadTransterData()
    {
        try
        {
          
            if (PlayerPrefs.HasKey("TransferData"))
            {
                // A null or malformed payload throws here or on the level check. The catch block
                // then discards it and loads from disk.
                Current = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerData>(PlayerPrefs.GetString("TransferData"));

                if (Current.level >= GameConsts.MAX_LEVEL)
                {
                    Current.level = GameConsts.MAX_LEVEL;
                }

                CheckToysValid();
                CheckDataValid();

                // The key is deleted before the final Save, so an exception during Save still
                // leaves the transfer consumed. The catch block deletes it again.
                PlayerPrefs.DeleteKey("TransferData");
                PlayerPrefs.Save();
                Save();
            }
            else
            {
                Load();
            }

        }
        catch
        {
            // Deleting the bad payload stops every later start from failing on it again.
            PlayerPrefs.DeleteKey("TransferData");
            PlayerPrefs.Save();

            Load();
        }
    }

    /// <summary>
    /// Tries the main encrypted file first. If the file is missing but a file copy or JSON copy
    /// exists, it recovers. With no data anywhere it starts a default profile. Any exception, such
    /// as a corrupt file or bad padding, also leads to RecoveryData.
    /// </summary>
    public static void Load()
    {
        try
        {
            // The main-file path does not clamp against MAX_LEVEL. CheckDataValid then caps the
            // level at 15.
            if (File.Exists(FilePath()))
            {
                byte[] key = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
                byte[] iv = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
                using (FileStream fs = new FileStream(FilePath(), FileMode.Open, FileAccess.Read))
                {
                    using (CryptoStream cs = new CryptoStream(fs, cryptic.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                    {
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        Current = (PlayerData)bf.Deserialize(cs);
                        cs.Close();
                    }
                    fs.Close();
                }

                CheckToysValid();
                CheckDataValid();
            }
            else if (File.Exists(BackupFilePath()) || PlayerPrefs.HasKey("SecondBackup"))
            {
                // This branch is reached when either backup exists.
                RecoveryData();
            }
            else
            {//Use default data
                // A first launch gets a fresh profile, and the tutorial message flag is cleared.
                loadDefault();
            }
        }
        catch (System.Exception)
        {
            // A main file that fails to decrypt or deserialize is treated as lost data.
            RecoveryData();
        }
    }

    /// <summary>
    /// Tries the encrypted file copy, then the JSON copy, then the compensation profile. Each
    /// failure moves one step down.
    /// </summary>
    public static void RecoveryData()
    {
        try
        {
            if (File.Exists(BackupFilePath()))
            {
                byte[] key = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
                byte[] iv = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
                using (FileStream fs = new FileStream(BackupFilePath(), FileMode.Open, FileAccess.Read))
                {
                    using (CryptoStream cs = new CryptoStream(fs, cryptic.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                    {
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        Current = (PlayerData)bf.Deserialize(cs);
                        cs.Close();
                    }
                    fs.Close();
                }

                // The restored level is clamped to MAX_LEVEL before any other check.
                if (Current.level >= GameConsts.MAX_LEVEL)
                {
                    Current.level = GameConsts.MAX_LEVEL;
                }

                // A copy that never finished the first tutorial is replaced by a default profile.
                // The dialog below still appears.
                if (!Current.HaveShowFirstTimesSimulationTutorial)
                {
                    loadDefault();
                }
                // Only the main file is rewritten here. The file copy, the JSON copy and the sync
                // service are left as they were.
                Save(Current);

                // The dialog shows even when the restored data was replaced by defaults. Its
                // callback logs a "BACKUP" failed-load event.
                PlatformDialog.SetButtonLabel("OK");
                PlatformDialog.Show("Oops", Singleton<GameText>.Instance.DATA_RECOVERY_REVERT, PlatformDialog.Type.SubmitOnly, () =>
                {
                    Singleton<AnalyticManager>.Instance.SetFailedLoadPlayerDataEvent("BACKUP");
                });
            }
            else
            {
                // Falls through to the JSON copy. An exception thrown there reaches the catch
                // below, which tries the JSON copy once more and then grants compensation.
                RecoveryFromSecondaryBackup();
            }

        }
        catch (System.Exception)
        {
            // Any exception from the file copy, including a failed decrypt, first tries the JSON
            // copy. If that also throws, the player gets compensation.
            try
            {
                RecoveryFromSecondaryBackup();
            }
            catch 
            {
                BonusRewardForUserGetInterupData();
            }
        }
    }

    /// <summary>
    /// Clears the stored tutorial message flag and installs a new default profile. The constructor
    /// also sets Current, so the assignment repeats that.
    /// </summary>
    public static void loadDefault()
    {
        PlayerPrefs.DeleteKey("FINISH_TUT_MESSAGE");
        Current = new PlayerData();
    }

    public static void RestoreFromICloud()
    {
        var cloudData = ICloudSync.GetDataFromICloud();
        RestoreFromICloud(cloudData);
    }

    /// <summary>
    /// A null or empty string is ignored. On failure Current is unchanged and the HAS_USE_CAT_PAW
    /// flag is not set, because the exception comes from SyncData before that flag is written.
    /// </summary>
    public static void RestoreFromICloud(string cloudData)
    {
        if (!string.IsNullOrEmpty(cloudData))
        {
            try
            {
                Current = SyncData(cloudData);
                // This flag is set only after the restored data has been assigned.
                PlayerPrefs.SetInt("HAS_USE_CAT_PAW", 1);
                PlayerPrefs.Save();
            }
            catch { }
        }
    }

    /// <summary>
    /// Replaces lost data with a new profile, adds extra rewards and then persists it. It writes
    /// the main file and the file copy, but not the JSON copy or the sync service.
    /// </summary>
    public static void BonusRewardForUserGetInterupData()
    {
        PlayerPrefs.DeleteKey("FINISH_TUT_MESSAGE");
        Current = new PlayerData();
        // The tutorial flag is set to true so CheckDataValid does not reset this profile to
        // defaults on the next load.
        Current.HaveShowFirstTimesSimulationTutorial = true;
        Current.diamond = 300;
        Current.level = 4;
        Current.DailyRewardDay = 2;
        Current.cats.Add(new MeowProperties(MeowSkin.Munchkin));
        Current.cats.Add(new MeowProperties(MeowSkin.Bombay));
        Current.cats.Add(new MeowProperties(MeowSkin.Balinese));
        PlayerPrefs.SetInt("HAS_JUST_RECOVERY", 1);
        PlayerPrefs.Save();

        // Because Save(Current) writes the file first, BackupSaveFile finds it and copies it. The
        // HAS_JUST_RECOVERY flag is already saved to PlayerPrefs before this.
        Save(Current);
        BackupSaveFile();
        PlatformDialog.SetButtonLabel("OK");
        PlatformDialog.Show("Oops", Singleton<GameText>.Instance.DATA_RECOVERY_COMPENSATION, PlatformDialog.Type.SubmitOnly, () =>
        {
            Singleton<AnalyticManager>.Instance.SetFailedLoadPlayerDataEvent("COMPENSATION");
        });
    }

    /// <summary>
    /// Refreshes bak.dat only when the main file fully decrypts and deserializes to a PlayerData. A
    /// corrupt main file therefore never overwrites a good copy. All errors are swallowed, which
    /// leaves the existing copy untouched.
    /// </summary>
    public static void BackupSaveFile()
    {
        try
        {
            if (File.Exists(FilePath()))
            {
                byte[] key = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
                byte[] iv = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                DESCryptoServiceProvider cryptic = new DESCryptoServiceProvider();
                PlayerData newData = null;
                using (FileStream fs = new FileStream(FilePath(), FileMode.Open, FileAccess.Read))
                {
                    using (CryptoStream cs = new CryptoStream(fs, cryptic.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                    {
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        newData = bf.Deserialize(cs) as PlayerData;
                        cs.Close();
                    }
                    fs.Close();
                }
                // The "as" cast gives null for a stream holding another type, and then no copy is
                // made.
                if (newData != null)
                {
                    // The copy is byte for byte, so bak.dat uses the same encryption and format as
                    // the main file and can be read with the same key.
                    File.Copy(FilePath(), BackupFilePath(), true);
                }
            }
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// All three files sit in the GameUtils.SavePath directory. The main save and bak.dat are
    /// encrypted binary despite their names.
    /// </summary>
    public static string FilePath()
    {
        return GameUtils.SavePath + "/readme.txt";
    }
    public static string OldFilePath()
    {
        return GameUtils.SavePath + "/CosplayCats.dat";
    }
    public static string BackupFilePath()
    {
        return GameUtils.SavePath + "/bak.dat";
    }

    /// <summary>
    /// Drops toy effects whose key is not in GameModel.Instance.Toys, then rebuilds effectsList
    /// from the remaining keys. Any exception, such as a null effects map after a JSON load, is
    /// swallowed and leaves the lists as they were at that point.
    /// </summary>
    static void CheckToysValid()
    {
        try
        {
            // The keys are collected first because removing from a Dictionary while enumerating it
            // throws InvalidOperationException.
            List<string> removekey = new List<string>();
            foreach (KeyValuePair<string, int> pair in Current.effects)
            {
                if (!GameModel.Instance.Toys.Contains(pair.Key))
                {
                    removekey.Add(pair.Key);
                }
            }
            for (int i = 0; i < removekey.Count; i++)
            {
                Current.effects.Remove(removekey[i]);
            }

            // effectsList is rebuilt rather than edited, so it ends up holding exactly the
            // surviving effect keys in dictionary enumeration order.
            Current.effectsList.Clear();
            foreach (KeyValuePair<string, int> pair in Current.effects)//Update lai danh sach effects
            {
                Current.effectsList.Add(pair.Key);
            }
        }
        catch { }
    }

    /// <summary>
    /// Runs after each local load. It caps the level, resets profiles that never finished the first
    /// tutorial, and replaces null collections. Exceptions are swallowed, so a failure part way
    /// through leaves the later fields unchecked.
    /// </summary>
    static void CheckDataValid()
    {
        try
        {
            // This cap is a literal 15, not GameConsts.MAX_LEVEL. For example, level 20 becomes
            // 15.
            if (Current.level >= 15)
            {
                Current.level = 15;
            }

            // loadDefault replaces Current, so the null checks below run on the new default
            // object.
            if (!Current.HaveShowFirstTimesSimulationTutorial)
            {
                loadDefault();
            }

            // These checks cover the same fields as SyncData, plus listRewardIdFromDeepLink, which
            // SyncData leaves alone.
            if (Current.missionComplete == null)
            {
                Current.missionComplete = new List<int>();
            }
            if (Current.waitingForClaimMission == null)
            {
                Current.waitingForClaimMission = new List<int>();
            }
            if (Current.CurrentMissionActive == null)
            {
                Current.CurrentMissionActive = new List<int>();
            }
            if (Current.CurrentSpecialMissionActive == null)
            {
                Current.CurrentSpecialMissionActive = new List<int>();
            }
            if (Current.WaitingForSpecialClaimMission == null)
            {
                Current.WaitingForSpecialClaimMission = new List<int>();
            }
            if (Current.MissionSpecialComplete == null)
            {
                Current.MissionSpecialComplete = new List<int>();
            }
            if (Current.currentItemProcess == null)
            {
                Current.currentItemProcess = new Dictionary<string, int>() 
		        {
			        {"UNBOX", 0},
                    {"EARNCOINS", 0},
                    {"TAPCAT", 0},
                    {"FEEDCATS", 0},
                    {"FISHING", 0},
                    {"TOY", 0},
                    {"COLLECT",0},
                    {"SPECIAL_TOY",0}
		        };
            }
            else
            {
                // As in SyncData, only the two newer keys are added to an existing dictionary.
                if (!Current.currentItemProcess.ContainsKey("COLLECT"))
                {
                    Current.currentItemProcess.Add("COLLECT", 0);
                }
                if (!Current.currentItemProcess.ContainsKey("SPECIAL_TOY"))
                {
                    Current.currentItemProcess.Add("SPECIAL_TOY", 0);
                }
            }
            if (Current.actionCompleted == null)
            {
                Current.actionCompleted = new List<int>();
            }
            if (Current.listRewardIdFromDeepLink == null)
            {
                Current.listRewardIdFromDeepLink = new List<string>();
            }
            if (object.ReferenceEquals(Current.GardernUnlock, null))
            {
                Current.GardernUnlock = new List<int>();
            }
            if (Current.MewoInDirty == null)
            {
                Current.MewoInDirty = new Dictionary<int, int>();
            }
            if (Current.fishBowlsSkyGarden == null)
            {
                Current.fishBowlsSkyGarden = new List<FishBowlProp>();
            }


        }
        catch { }
    }
}
