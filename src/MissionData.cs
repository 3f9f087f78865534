/*
 * Loads mission definitions from spreadsheet-style JSON text assets into typed item lists and
 * exposes them through a scene-wide singleton. Awake publishes the component as Instance, and Init
 * then works in a fixed order: it resets saved special-mission progress when the special data
 * asset has changed, then parses the action file, the special-mission file and the regular mission
 * file. Each file is read as an array under "Sheet1", and each row is deserialized into a load
 * object of raw strings. That load object is then converted into an item object through the
 * private ParseStringTo helpers, which fall back to a None value for unknown text. Special
 * missions also start a one-second repeating check that marks them expired in PlayerData once
 * TimeEnd has passed. InitMission and InitSpecialMission hand out copies of the parsed lists, and
 * the Validate methods turn a mission's type and sub-type into an icon number.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JSON;
using Firebase.Storage;
using Firebase;
using SmartLocalization;

/// <summary>
/// Pairs an id string with a sprite so that inspector-filled lists can look up an icon by id.
/// </summary>
[System.Serializable]
public struct IDIcon
{
   [SerializeField] public string id;
   [SerializeField] public Sprite icon;
}

/// <summary>
/// Wraps one clothing id taken from a comma-separated requireClothes cell of a Dress mission.
/// </summary>
[System.Serializable]
public struct ClothesID
{
    public string ID;
    public ClothesID(string val)
    {
        ID = val;
    }
}
public class MissionData : MonoBehaviour
{
    [Header("Action Mission")]
    public TextAsset actionFile;

    [Header("Time")]
    [Tooltip("Time To End Special Mission")]
    public DateTime TimeEnd = new DateTime(2018, 2, 16);

    [Header("Data Config")]
    [SerializeField]
	TextAsset datasFile;

    [Header("Datas")]
    protected List<MissionItems> missionItems;
    [SerializeField]
    protected List<IDIcon> idIcon;
    /// <summary>
    /// Raw string rows from datasFile, kept so the second loop in Init can convert them field by
    /// field.
    /// </summary>
    protected List<MissionLoad> missionLoad;

    [HideInInspector]
    public bool IsLoadSpecialMission = false;
    [HideInInspector]
    public SpecialMission SpecialMission;
    [HideInInspector]
    public TextAsset SpecialDataFile;
    [HideInInspector]
    public List<IDIcon> IdSpecialIcon;
    [SerializeField]
    protected List<IDIcon> iDIconCollect;
    /// <summary>
    /// Init always assigns this list, and leaves it empty when no special file is loaded, so
    /// InitSpecialMission has a list to copy after Init.
    /// </summary>
    protected List<SpecialMissionItems> specialMissionItems;
    protected List<SpecialMissionLoad> specialMissionLoad;

    /// <summary>
    /// Parsed rows of actionFile; these stay null when no action file is assigned.
    /// </summary>
    protected List<ActionItems> actionItems;
    protected List<ActionLoad> actionLoad;

    /// <summary>
    /// Assigned in Awake, so it is null before any instance has woken, and the last instance to
    /// wake replaces earlier ones.
    /// </summary>
    public static MissionData Instance;

	/// <summary>
	/// These accessors return the live lists rather than copies, so changes made through them
	/// affect the data InitMission and InitSpecialMission copy later.
	/// </summary>
	public List<IDIcon> IDIcon { get{ return idIcon;}}
    public List<IDIcon> IDSpecialIcon { get { return IdSpecialIcon; } }
    public List<IDIcon> IDIconCollect { get { return iDIconCollect; } }
    public List<MissionItems> MissionItems { get{ return missionItems;}}
    public List<SpecialMissionItems> SpecialMissionItems { get { return specialMissionItems; } }
    public List<ActionItems> ActionItems { get { return actionItems; } }
    /// <summary>
    /// Set to true as soon as an action file is present, before its rows are parsed.
    /// </summary>
    public bool IsLoadActionItem { get;  protected set; }

    void Awake(){
    	Instance = this;
    }

    /// <summary>
    /// Returns an icon number for a special mission from its type and sub-type, without changing
    /// the item. Only Toy and Collect missions get a non-zero value: a Toy mission yields 32 for
    /// Carrot and 0 for any other toy. Every other mission type returns the starting value of 0.
    /// </summary>
    public int ValidateIconCollect(SpecialMissionItems items)
    {
        int idIcon = 0;
        switch (items.missionType)
        {
            case MissionsType.Toy:
                switch (items.toyType)
                {
                    case MissionValue.ToyType.Carrot:
                        idIcon = 32;
                        break;
                }
                break;

            case MissionsType.Collect:
                // Several collect types share 0 with None (StripedBalls and Weaths), as do any
                // types not listed, so a result of 0 can't tell these cases apart.
                switch (items.collectType)
                {
                    case MissionValue.CollectType.ColorBombs:
                        idIcon = 25;
                        break;
                    case MissionValue.CollectType.CommonBoxes:
                        idIcon = 7;
                        break;
                    case MissionValue.CollectType.DotsBalls:
                        idIcon = 27;
                        break;
                    case MissionValue.CollectType.DotsBells:
                        idIcon = 2;
                        break;
                    case MissionValue.CollectType.DotsBows:
                        idIcon = 5;
                        break;
                    case MissionValue.CollectType.DotsBulbs:
                        idIcon = 24;
                        break;
                    case MissionValue.CollectType.DotsPines:
                        idIcon = 3;
                        break;
                    case MissionValue.CollectType.Leaf:
                        idIcon = 29;
                        break;
                    case MissionValue.CollectType.Ecards:
                        idIcon = 30;
                        break;
                    case MissionValue.CollectType.EasterEgg:
                        idIcon = 31;
                        break;
                    case MissionValue.CollectType.BorderedHeart:
                        idIcon = 15;
                        break;
                    case MissionValue.CollectType.LegendaryBoxes:
                        idIcon = 13;
                        break;
                    case MissionValue.CollectType.None:
                        idIcon = 0;
                        break;
                    case MissionValue.CollectType.RareBoxes:
                        idIcon = 19;
                        break;
                    case MissionValue.CollectType.SolidBalls:
                        idIcon = 20;
                        break;
                    case MissionValue.CollectType.SolidBells:
                        idIcon = 22;
                        break;
                    case MissionValue.CollectType.SolidBow:
                        idIcon = 1;
                        break;
                    case MissionValue.CollectType.SolidBulbs:
                        idIcon = 17;
                        break;
                    case MissionValue.CollectType.SolidPines:
                        idIcon = 26;
                        break;
                    case MissionValue.CollectType.NormalHeart:
                        idIcon = 9;
                        break;
                    case MissionValue.CollectType.Stars:
                        idIcon = 23;
                        break;
                    case MissionValue.CollectType.StripedBalls:
                        idIcon = 0;
                        break;
                    case MissionValue.CollectType.StripedBells:
                        idIcon = 6;
                        break;
                    case MissionValue.CollectType.StripedBows:
                        idIcon = 16;
                        break;
                    case MissionValue.CollectType.StripedBulbs:
                        idIcon = 18;
                        break;
                    case MissionValue.CollectType.StripedPines:
                        idIcon = 8;
                        break;
                    case MissionValue.CollectType.StripedHeart:
                        idIcon = 28;
                        break;
                    case MissionValue.CollectType.Weaths:
                        idIcon = 0;
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }

        return idIcon;
    }

    /// <summary>
    /// Whatever the mission's type, every special mission gets icon 0; Init calls this on each
    /// parsed special row.
    /// </summary>
    public void ValidateIconSpecialMission(SpecialMissionItems items)
    {
        items.iconID = 0;
    }

    /// <summary>
    /// Writes IconId straight onto the passed item, which works because the item is a reference
    /// type. When a sub-type is not listed (for example a Toy mission with Carrot), no case matches
    /// and IconId keeps whatever value it already had. The same is true for mission types not
    /// listed here, such as Collect.
    /// </summary>
    public void ValidateIconMission(MissionItems items)
    {
        switch (items.misionType)
        {
            case MissionsType.LevelUp:
                items.IconId = 7;
                break;
            case MissionsType.Dress:
                items.IconId = 1;
                break;
            case MissionsType.EarnCoins:
                items.IconId = 2;
                break;
            case MissionsType.FeedCats:
                items.IconId = 3;
                break;
            // Bone maps to 0, so an icon value of 0 can mean either Bone or an untouched default.
            case MissionsType.Toy:
                switch (items.toyType)
                {
                    case MissionValue.ToyType.Chili:
                        items.IconId = 4;
                        break;
                    case MissionValue.ToyType.GiantDonut:
                        items.IconId = 6;
                        break;
                    case MissionValue.ToyType.Mouse:
                        items.IconId = 8;
                        break;
                    case MissionValue.ToyType.Bone:
                        items.IconId = 0;
                        break;
                    default:
                        break;
                }
                break;
            case MissionsType.Fishing:
                items.IconId = 5;
                break;
            case MissionsType.TapCat:
                items.IconId = 9;
                break;
            case MissionsType.TookPhotos:
                switch (items.tookPhotoType)
                {
                    case MissionValue.TookPhotoType.ChasingCat:
                        items.IconId = 10;
                        break;
                    case MissionValue.TookPhotoType.EattingCat:
                        items.IconId = 11;
                        break;
                    case MissionValue.TookPhotoType.hungryCat:
                        items.IconId = 12;
                        break;
                    case MissionValue.TookPhotoType.SleepingCat:
                        items.IconId = 13;
                        break;
                    case MissionValue.TookPhotoType.TalkingCat:
                        items.IconId = 27;
                        break;
                    case MissionValue.TookPhotoType.GiantCats:
                        items.IconId = 28;
                        break;
                    default:
                        break;
                }
                break;
            case MissionsType.Unbox:
                switch (items.unboxType)
                {
                    case MissionValue.UnboxType.CommonBox:
                        items.IconId = 15;
                        break;
                    case MissionValue.UnboxType.RareBox:
                        items.IconId = 20;
                        break;
                    case MissionValue.UnboxType.LegenDary:
                        items.IconId = 18;
                        break;
                    case MissionValue.UnboxType.Time:
                        items.IconId = 14;
                        break;
                    case MissionValue.UnboxType.Hat:
                        items.IconId = 17;
                        break;
                    case MissionValue.UnboxType.Neck:
                        items.IconId = 19;
                        break;
                    case MissionValue.UnboxType.Face:
                        items.IconId = 16;
                        break;
                    case MissionValue.UnboxType.Wing:
                        items.IconId = 21;
                        break;
                    default:
                        break;
                }
                break;
            case MissionsType.UnlockGarden:
                switch (items.gardenType)
                {
                    case MissionValue.GardenType.CandyGarden:
                        items.IconId = 22;
                        break;
                    case MissionValue.GardenType.FrozenBamBooGarden:
                        items.IconId = 23;
                        break;
                    case MissionValue.GardenType.GalaxyGarden:
                        items.IconId = 24;
                        break;
                    case MissionValue.GardenType.RedLeveasGarden:
                        items.IconId = 25;
                        break;
                    default:
                        break;
                }
                break;
            case MissionsType.Like:
                switch (items.social)
                {
                    case MissionValue.LikeSocialType.Facebook:
                        items.IconId = 29;
                        break;
                    case MissionValue.LikeSocialType.Twitter:
                        items.IconId = 30;
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Driven once per second by InvokeRepeating from Init. It flips the expired flag in PlayerData
    /// only when the flag is still false and local time has passed TimeEnd.
    /// </summary>
    public void InvokeTimeEnd()
    {
        if (!PlayerData.Current.IsSpecialMissionExpired
            && TimeEnd < System.DateTime.Now)
        {
            PlayerData.Current.IsSpecialMissionExpired = true;
            // The repeat is stopped only on the call that sets the flag, so expiry is recorded
            // once.
            CancelInvoke("InvokeTimeEnd");
        }
    }

    /// <summary>
    /// Must run after PlayerData.Current exists and after IsLoadSpecialMission and SpecialDataFile
    /// have been set, because the reset step below reads all three. int.Parse in
    /// ParseFromStringToInt throws on any empty or non-numeric numeric cell, which aborts the rest
    /// of Init. For example, a bad id in the action file stops Init before either mission file is
    /// read.
    /// </summary>
    public void Init()
    {
        // The special event is identified by asset name. A new name means a new event, so the
        // saved name is updated and all claim, active and complete lists are cleared together with
        // the COLLECT progress counter, so no progress carries over.
        if (IsLoadSpecialMission && SpecialDataFile
           && PlayerData.Current.TypeMissionSespecial != SpecialDataFile.name)
        {
            PlayerData.Current.TypeMissionSespecial = SpecialDataFile.name;
            PlayerData.Current.WaitingForSpecialClaimMission.Clear();
            PlayerData.Current.CurrentSpecialMissionActive.Clear();
            PlayerData.Current.MissionSpecialComplete.Clear();
            PlayerData.Current.currentItemProcess["COLLECT"] = 0;
            PlayerData.Current.IsSpecialMissionExpired = false;
        }

        if (actionFile)
        {
            actionLoad = new List<ActionLoad>();
            actionItems = new List<ActionItems>();
            IsLoadActionItem = true;
                 
            // Every row object under "Sheet1" is turned back into a JSON string and deserialized
            // into ActionLoad, whose fields are then converted one at a time in the next loop.
            var value = JSONObject.Parse(actionFile.text);
            var sheet = value.GetArray("Sheet1");
            for (int i = 0; i < sheet.Length; i++)
            {
                JSONObject localVal = sheet[i].Obj;
                actionLoad.Add(JSONSerialize.Deserialize<ActionLoad>(localVal.ToString()));
            }

            for (int i = 0; i < actionLoad.Count; i++)
            {
                actionItems.Add(new ActionItems());
                actionItems[i].IdMission = ParseFromStringToInt(actionLoad[i].idMission);
                // Only the exact text "1" activates; "true", " 1" or an empty cell all give false.
                actionItems[i].IsActiveGameObject = actionLoad[i].activeGameObject == "1";
                actionItems[i].MoveToIdGarden = ParseFromStringToInt(actionLoad[i].cameraMoveToGarden);
                actionItems[i].Target = actionLoad[i].Target;
            }
        }
        // This list is recreated on every Init, so a second call discards earlier special items
        // even when no special file is loaded.
        specialMissionItems = new List<SpecialMissionItems>();
        if (IsLoadSpecialMission && SpecialDataFile)
        {
            // The first check runs immediately (delay 0) and then every second, until
            // InvokeTimeEnd cancels it.
            InvokeRepeating("InvokeTimeEnd", 0f, 1f);
            specialMissionLoad = new List<SpecialMissionLoad>();
            var value = JSONObject.Parse(SpecialDataFile.text);
            var sheet = value.GetArray("Sheet1");
            for (int i = 0; i < sheet.Length; i++)
            {
                JSONObject localVal = sheet[i].Obj;
                specialMissionLoad.Add(JSONSerialize.Deserialize<SpecialMissionLoad>(localVal.ToString()));
            }
            // Uses sheet.Length as the bound; this equals specialMissionLoad.Count because the
            // loop above adds exactly one load per sheet row.
            for (int i = 0; i < sheet.Length; i++)
            {
                specialMissionItems.Add(new SpecialMissionItems());
                specialMissionItems[i].id = ParseFromStringToInt(specialMissionLoad[i].id);
                // An unrecognised type string gives MissionsType.None, so the switch below sets no
                // sub-type and the item keeps only ids, totals and rewards.
                specialMissionItems[i].missionType = ParseStringToMissionsType(specialMissionLoad[i].missionType);
                specialMissionItems[i].TotalProcess = ParseFromStringToInt(specialMissionLoad[i].totalRequire);
                specialMissionItems[i].RewardCoins = ParseFromStringToInt(specialMissionLoad[i].rewardCoins);
                specialMissionItems[i].RewardDiamonds = ParseFromStringToInt(specialMissionLoad[i].rewardDiamonds);
                specialMissionItems[i].RewardFish = ParseFromStringToInt(specialMissionLoad[i].rewardFish);
                specialMissionItems[i].RewardsStars = ParseFromStringToInt(specialMissionLoad[i].rewardStars);
                specialMissionItems[i].idAction = ParseFromStringToInt(specialMissionLoad[i].idAction);

                switch (specialMissionItems[i].missionType)
                {
                    case MissionsType.Collect:
                        // Collect and UnlockGarden both read their sub-type from the
                        // requireCollect column. For gardens the text is lower-cased and trimmed,
                        // for example " Galaxy " becomes GalaxyGarden.
                        specialMissionItems[i].collectType =  ParseStringToCollectType(specialMissionLoad[i].requireCollect);
                        break;
                    case MissionsType.UnlockGarden:
                        specialMissionItems[i].gardenType = ParseStringToGardenType(specialMissionLoad[i].requireCollect);
                        break;
                    case MissionsType.Dress:
                        // IdItems keeps the whole trimmed cell, while clothesID is rebuilt from
                        // scratch. Cells of two characters or fewer after trimming leave clothesID
                        // empty. A longer cell such as "A12, B7" is split on commas and each part
                        // trimmed, giving "A12" and "B7".
                        specialMissionItems[i].IdItems = specialMissionLoad[i].requireClothes.Trim();
                        specialMissionItems[i].clothesID.Clear();
                        if (specialMissionLoad[i].requireClothes.Trim().Length > 2)
                        {
                            var splitVal = specialMissionLoad[i].requireClothes.Split(',');
                            for (int iC = 0; iC < splitVal.Length; iC++)
                            {
                                specialMissionItems[i].clothesID.Add(new ClothesID(splitVal[iC].Trim()));
                            }
                        }
                        break;
                    case MissionsType.TookPhotos:
                        specialMissionItems[i].tookPhotoType = ParseStringToTookPhotoType(specialMissionLoad[i].tookPhotoType);
                        // Share is required only when the cell reads exactly "SharePhoto", case
                        // included; any other text means a photo alone is enough.
                        specialMissionItems[i].IsRequireSharePhoto = specialMissionLoad[i].requireSharePhoto=="SharePhoto";
                        break;
                    case MissionsType.Toy:
                        specialMissionItems[i].toyType =  ParseStringToToyType(specialMissionLoad[i].toyType);
                        break;
                    default:
                        break;
                }

                // Runs after the sub-type is set, but the icon it assigns does not depend on it.
                ValidateIconSpecialMission(specialMissionItems[i]);
            }
        }

        // Regular missions are read the same way as special ones: rows into MissionLoad, then a
        // second loop into MissionItems that keeps the index of each row.
        if (datasFile)
        {
            missionItems = new List<MissionItems>();
            missionLoad = new List<MissionLoad>();

            var value = JSONObject.Parse(datasFile.text);
            var sheet = value.GetArray("Sheet1");
 
            
            for (int i = 0; i < sheet.Length; i++)
            {
		        var localVal = sheet[i].Obj;           
                missionLoad.Add(JSONSerialize.Deserialize<MissionLoad>(localVal.ToString()));
            }
            for (int i = 0; i < missionLoad.Count; i++)
            {
                missionItems.Add(new MissionItems());
                missionItems[i].id = ParseFromStringToInt(missionLoad[i].id);
                missionItems[i].level = ParseFromStringToInt(missionLoad[i].level);
                missionItems[i].rewardCoins = ParseFromStringToInt(missionLoad[i].rewardCoins);
                missionItems[i].rewardDiamonds = ParseFromStringToInt(missionLoad[i].rewardDiamonds);
                missionItems[i].rewardFish = ParseFromStringToInt(missionLoad[i].rewardFish);
                missionItems[i].rewardsStars = ParseFromStringToInt(missionLoad[i].rewardStars);
                // The same type strings as special missions apply. Unlike the special sheet,
                // Unbox, UnlockGarden and Like read their own dedicated columns (unboxType,
                // gardenType, requireLike).
                missionItems[i].misionType = ParseStringToMissionsType(missionLoad[i].missionType);
                missionItems[i].totalProcess = ParseFromStringToInt(missionLoad[i].totalProcess);
     
                switch (missionItems[i].misionType)
                {
                case MissionsType.TookPhotos:
                    missionItems[i].tookPhotoType = ParseStringToTookPhotoType(missionLoad[i].tookPhotoType);
                    // The same exact-match rule applies here: only "SharePhoto" sets the flag.
                    missionItems[i].requireSharephoto = missionLoad[i].requireSharePhoto == "SharePhoto";
                    break;
                case MissionsType.Toy:
                    missionItems[i].toyType = ParseStringToToyType(missionLoad[i].toyType);
                    break;
                case MissionsType.Unbox:
                    missionItems[i].unboxType = ParseStringToUnboxType(missionLoad[i].unboxType);
                    break;
                case MissionsType.UnlockGarden:
                    missionItems[i].gardenType = ParseStringToGardenType(missionLoad[i].gardenType);
                    break;
                case MissionsType.Dress:
                    missionItems[i].IdItems = missionLoad[i].requireClothes.Trim();
                     missionItems[i].clothesID.Clear();
                    // The same clothes rule as special missions applies: cells longer than two
                    // trimmed characters are split on commas into trimmed ids.
                    if (missionLoad[i].requireClothes.Trim().Length > 2)
                    {
                        var splitVal = missionLoad[i].requireClothes.Split(',');
                        for (int iC = 0; iC < splitVal.Length; iC++)
                        {
                            missionItems[i].clothesID.Add(new ClothesID(splitVal[iC].Trim()));

                        }
                    }
                    break;
                case MissionsType.Like:
                    missionItems[i].social = ParseStringToSocialType(missionLoad[i].requireLike);
                    break;
                default:
                    break;
                }    
            }
        }
    }

    /// <summary>
    /// Matches exact, case-sensitive text; anything else, including different casing, gives None.
    /// </summary>
    MissionValue.LikeSocialType ParseStringToSocialType(string value)
    {
        MissionValue.LikeSocialType temp = MissionValue.LikeSocialType.None;
        switch (value)
        {
            case "Facebook":
                temp = MissionValue.LikeSocialType.Facebook;
                break;

            case "Twitter":
                temp = MissionValue.LikeSocialType.Twitter;
                break;

            default:
                break;
        }
        return temp;
    }
     
    /// <summary>
    /// int.Parse throws FormatException for text that is not a number and OverflowException for
    /// values outside the int range. No fallback is applied, so a single bad cell stops the whole
    /// Init.
    /// </summary>
    int ParseFromStringToInt(string value)
    {
        return int.Parse(value);
    }

    /// <summary>
    /// Spreadsheet names are singular and case-sensitive, while most enum values are plural. For
    /// example "SolidPine" gives SolidPines, and "SolidPines" gives None because no case matches
    /// it.
    /// </summary>
    MissionValue.CollectType ParseStringToCollectType(string value)
    {
        MissionValue.CollectType temp = MissionValue.CollectType.None;
        switch (value)
        {
            case "SolidPine":
                temp = (MissionValue.CollectType.SolidPines);
                break;

            case "SolidBulb":
                temp = (MissionValue.CollectType.SolidBulbs);
                break;

            case "SolidBall":
                temp = (MissionValue.CollectType.SolidBalls);
                break;

            case "SolidBell":
                temp = (MissionValue.CollectType.SolidBells);
                break;

            case "NormalHeart":
                temp = (MissionValue.CollectType.NormalHeart);
                break;

            case "SolidBow":
                temp = (MissionValue.CollectType.SolidBow);
                break;

            case "StripedBulb":
                temp = (MissionValue.CollectType.StripedBulbs);
                break;

            case "StripedBall":
                temp = (MissionValue.CollectType.StripedBalls);
                break;

            case "StripedBell":
                temp = (MissionValue.CollectType.StripedBells);
                break;

            case "StripedPine":
                temp = (MissionValue.CollectType.StripedPines);
                break;

            case "StripedHeart":
                temp = (MissionValue.CollectType.StripedHeart);
                break;

            case "StripedBow":
                temp = (MissionValue.CollectType.StripedBows);
                break;

            case "DotsBulb":
                temp = (MissionValue.CollectType.DotsBulbs);
                break;

            case "DotsBall":
                temp = (MissionValue.CollectType.DotsBalls);
                break;

            case "DotsBell":
                temp = (MissionValue.CollectType.DotsBells);
                break;

            case "BorderedHeart":
                temp = (MissionValue.CollectType.BorderedHeart);
                break;

            case "DotsBow":
                temp = (MissionValue.CollectType.DotsBows);
                break;
            case "Leaf":
                temp = (MissionValue.CollectType.Leaf);
               break;
            // The sheet writes "Egg", not "EasterEgg".
            case "Egg":
                temp = (MissionValue.CollectType.EasterEgg);
               break;
            case "Ecards":
                temp = (MissionValue.CollectType.Ecards);
             break;

            case "DotsPine":
                temp = (MissionValue.CollectType.DotsPines);
                break;

            case "Weaths":
                temp = (MissionValue.CollectType.Weaths);
                 break;
             case "ColorBomb":
                temp = (MissionValue.CollectType.ColorBombs);
            break;

            case "CommonBox":
                temp = (MissionValue.CollectType.CommonBoxes);
                break;

            case "RareBox":
                temp = (MissionValue.CollectType.RareBoxes);
                break;

            case "LegendaryBox":
                temp = (MissionValue.CollectType.LegendaryBoxes);
                break;

            case "Star":
                temp = (MissionValue.CollectType.Stars);
                break;

            default:
                break;
        }
        return temp;
    }

    /// <summary>
    /// Matches exactly, with case and spelling as written in the sheet. "GiantCat" maps to
    /// GiantCats, while "TalkingCat" and "TalkingCats" map to two separate values.
    /// </summary>
    MissionValue.TookPhotoType ParseStringToTookPhotoType(string value)
    {
        MissionValue.TookPhotoType temp = MissionValue.TookPhotoType.None;
        switch (value)
        {
            case "SleepingCat":
                temp = MissionValue.TookPhotoType.SleepingCat;
                break;

            case "EattingCat":
                temp = MissionValue.TookPhotoType.EattingCat;
                break;

            case "hungryCat":
                temp = MissionValue.TookPhotoType.hungryCat;
                break;

            case "TalkingCat":
                temp = MissionValue.TookPhotoType.TalkingCat;
                break;

            case "TalkingCats":
                temp = MissionValue.TookPhotoType.TalkingCats;
                break;

            case "ChasingCat":
                temp = MissionValue.TookPhotoType.ChasingCat;

                break;
        case "GiantCat":
            temp = MissionValue.TookPhotoType.GiantCats;

            break;
        case "XmassTree":
            temp = MissionValue.TookPhotoType.XmassTree;
            break;
            default:
                break;
        }
        return temp;
    }

    /// <summary>
    /// Several keys contain spaces and mixed case ("Tap Cat", "Earn coins", "Dress your cat"), and
    /// matching is exact, so a cell such as "Earn Coins" gives None.
    /// </summary>
    MissionsType ParseStringToMissionsType(string value)
    {
        MissionsType temp = MissionsType.None;
        switch (value)
        {
            case "Tap Cat":
                temp = MissionsType.TapCat;
                break;

            case "Fishing":
                temp = MissionsType.Fishing;
                break;

            case "Unbox":
                temp = MissionsType.Unbox;
                break;

            case "Feed Cats":
                temp = MissionsType.FeedCats;
                break;

            case "Toy":
                temp = MissionsType.Toy;
                break;

            case "Earn coins":
                temp = MissionsType.EarnCoins;
                break;

            case "Dress your cat":
                temp = MissionsType.Dress;
                break;

            case "Took photo":
                temp = MissionsType.TookPhotos;
                break;

            case "Unlock garden":
                temp = MissionsType.UnlockGarden;
                break;

            case "Level Up":
                temp = MissionsType.LevelUp;
                break;

            case "Collect":
                temp = MissionsType.Collect;
                break;
            case "Like":
                temp = MissionsType.Like;

                break;
            default:
                break;
        }
        return temp;
    }

    MissionValue.ToyType ParseStringToToyType(string value)
    {
       
        MissionValue.ToyType temp = MissionValue.ToyType.None;
        // Lower-casing and trimming make this match case-insensitive, so " GiantDonut " gives
        // GiantDonut. A null cell would throw at ToLower.
        string val = value.ToLower().Trim();
        switch (val)
        {
            case "bone":
                temp = MissionValue.ToyType.Bone;
                break;
            case ("mouse"):
                temp = (MissionValue.ToyType.Mouse);
                break;
            case ("chili"):
                temp = (MissionValue.ToyType.Chili);
                break;
            case ("giantdonut"):
                temp = (MissionValue.ToyType.GiantDonut);
                break;
            case ("carrot"):
                temp = (MissionValue.ToyType.Carrot);
                break;
            default:
                break;
        }
        return temp;
    }
    /// <summary>
    /// Converts a toy enum into the id string used elsewhere for that toy. Case differs between
    /// entries ("chili", "musicBox", "Carrot"), so callers must compare exactly. Unlisted values,
    /// including None, return string.Empty.
    /// </summary>
    public static string ParseToyTypeToToyID(MissionValue.ToyType type)
    {
        switch (type)
        {
            case MissionValue.ToyType.Ball:
                return "BeachBall";
            case MissionValue.ToyType.Bone:
                return "DogPotion";
            case MissionValue.ToyType.Carrot:
                return "Carrot";
            case MissionValue.ToyType.Chili:
                return "chili";
            case MissionValue.ToyType.GiantDonut:
                return "BigPotion";
            case MissionValue.ToyType.Mouse:
                return "MachineMouse";
            case MissionValue.ToyType.Candy:
                return "Candy";
            case MissionValue.ToyType.Chocolate:
                return "ExoticPotion";
            case MissionValue.ToyType.Cupcake:
                return "SpringPotion";
            case MissionValue.ToyType.MusicBox:
                return "musicBox";
            case MissionValue.ToyType.Firework:
                return "Firework";
            default:
                break;
        }
        return string.Empty;
    }

    MissionValue.GardenType ParseStringToGardenType(string value)
    {
        MissionValue.GardenType temp = MissionValue.GardenType.None;
        // Only the short lower-case prefixes are matched after normalising, so "Galaxy Garden"
        // gives None while "GALAXY" gives GalaxyGarden.
        string val = value.ToLower().Trim();
        switch (val)
        {
            case ("galaxy"):
                temp = (MissionValue.GardenType.GalaxyGarden);
                break;
            case ("red"):
                temp = (MissionValue.GardenType.RedLeveasGarden);
                break;
            case ("frozen"):
                temp = (MissionValue.GardenType.FrozenBamBooGarden);
                break;
            case ("candy"):
                temp = (MissionValue.GardenType.CandyGarden);
                break;
            default:
                break;
        }
        return temp;
    }

    MissionValue.UnboxType ParseStringToUnboxType(string value)
    {
        MissionValue.UnboxType temp = MissionValue.UnboxType.None;
        // Box types use their own keys: "commonbox", "rarebox" and "legendary", the last without a
        // "box" suffix.
        string val = value.ToLower().Trim();
        switch (val)
        {
            case ("time"):
                temp = (MissionValue.UnboxType.Time);
                break;
            case ("hat"):
                temp = (MissionValue.UnboxType.Hat);
                break;
            case ("neck"):
                temp = (MissionValue.UnboxType.Neck);
                break;
            case ("face"):
                temp = (MissionValue.UnboxType.Face);
                break;
            case ("wing"):
                temp = (MissionValue.UnboxType.Wing);
                break;
            case ("commonbox"):
                temp = (MissionValue.UnboxType.CommonBox);
                    break;
            case ("rarebox"):
                temp = (MissionValue.UnboxType.RareBox);
                break;
            case ("legendary"):
                temp = (MissionValue.UnboxType.LegenDary);
                break;

            default:
                break;
        }
        return temp;
    }

    /// <summary>
    /// Returns a new list that holds the same MissionItems objects, so changes to an element also
    /// show in MissionData's list. new List&lt;T&gt;(null) throws ArgumentNullException if Init has
    /// not parsed datasFile.
    /// </summary>
    public List<MissionItems> InitMission()
    {
        List<MissionItems> items = new List<MissionItems>(missionItems);
        return items;
    }

    /// <summary>
    /// Safe to call after any Init, because Init always creates specialMissionItems; the elements
    /// are shared just as in InitMission.
    /// </summary>
    public List<SpecialMissionItems> InitSpecialMission()
    {
        List<SpecialMissionItems> items = new List<SpecialMissionItems>(specialMissionItems);
        return items;
    }

    /// <summary>
    /// Binary search that requires items sorted ascending by level. It returns the index of some
    /// item with that level, which is not necessarily the first such item. On a miss it returns the
    /// last probed index, and it returns -1 for an empty array.
    /// </summary>
    int indexBinarySearch(int KeyLevel, MissionItems[] items)
    {
        int low = 0;
        int high = items.Length - 1;
        // Starting at -1 lets an empty array return -1 without entering the loop, which keeps both
        // scans in GetMissions empty.
        int mid = -1;
        while (low <= high)
        {
            // Example: levels [1,1,2,2,3] with key 2 gives low 0 and high 4, so mid is 2, which
            // matches at once and returns index 2.
            mid = (low + high) / 2;
            if (items[mid].level == KeyLevel)
            {
                return mid;
            }
            else if (KeyLevel < items[mid].level)
            {
                high = mid - 1;
            }

            else
            {
                low = mid + 1;
            }
        }
        return mid;
    }

    /// <summary>
    /// Collects every mission at one level by starting from the index the binary search found and
    /// scanning outward until the level changes. This relies on equal levels being adjacent in an
    /// ascending array.
    /// </summary>
    List<MissionItems> GetMissions(int Level, MissionItems[] items)
    {
        int indexKey = indexBinarySearch(Level, items);
        List<MissionItems> missions = new List<MissionItems>();
        // Scans downward, including the found index itself. On a miss the probed item has a
        // different level, so this stops at once and the result stays empty.
        for (int i = indexKey; i > -1; i--)
        {
            if (items[i].level == Level) missions.Add(items[i]);
            else break;
        }
        // Scans upward from the next index. Example: for [1,1,2,2,3] and level 2 with start 2, the
        // downward scan adds index 2 and stops at 1, and this scan adds index 3 and stops at 4.
        for (int i = indexKey + 1; i < items.Length; i++)
        {
            if (items[i].level == Level) missions.Add(items[i]);
            else break;
        }
        return missions;
    }
}
