/*
 * Runs the mission system as one scene-persistent component. It loads pools of regular and special
 * missions from MissionData and rebuilds the active and waiting-for-claim lists from ids saved in
 * PlayerData.Current. Instance() then stages new missions: regular ones until the active, waiting
 * and staged lists hold three in total, and a special one only when none is held. It registers an
 * EventDispatcher listener for each mission type. Gameplay events raise a per-type progress
 * counter until its target is met, and the mission then moves from active to waiting for claim.
 * Claim and skip events mark missions complete and call Instance() again to refill the slots, with
 * the static MissionValue lists and PlayerData as the shared state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MisionControl : MonoBehaviour
{
    protected int CurrentLevel = 1;

    protected int NumberLayout = 3;

    /// <summary>
    /// Set by the first Awake to run. Any later copy destroys its own GameObject, so other code
    /// reaches the mission system through this field.
    /// </summary>
    public static MisionControl control;

    /// <summary>
    /// Can be assigned in the Inspector. When it is empty, Init looks one up in the scene with
    /// FindObjectOfType and calls its Init before reading any missions from it.
    /// </summary>
    [Header("Script")] [SerializeField] private MissionData misionData;

    /// <summary>
    /// Holds the target amount for each regular mission type, written by SetTotalValue when a
    /// mission becomes active. The progress handlers clamp against it. Init creates it just before
    /// calling Instance, so listeners registered there always find it set.
    /// </summary>
    protected TotalValueItemsInMission totalValue;

    protected MissionHud hudControl;

    /// <summary>
    /// Pool of regular missions not yet handed out. Instance removes items as it stages them or
    /// finds them already complete, so the pool shrinks over a session. Init only fills it while it
    /// is empty.
    /// </summary>
    private List<MissionItems> missionItems = new List<MissionItems>();

    /// <summary>
    /// Pool of special missions, handled like missionItems. Init loads it only while special
    /// missions are enabled and not expired.
    /// </summary>
    private List<SpecialMissionItems> specialMissionItems = new List<SpecialMissionItems>();

    /// <summary>
    /// Set while a share-photo wait is running, so another matching photo event does not start a
    /// second wait. WaitingForSharePhoto clears it when the wait ends, whatever the share result.
    /// </summary>
    protected bool IsCallingSharePhoto = false;

    

    /// <summary>
    /// Handle of the running share wait, kept so OnTookPhoto can stop it before starting a new one.
    /// </summary>
    private Coroutine sharePhotoWait;
    /// <summary>
    /// Gate read by UpdateHud. Until other code sets it true, progress changes are still applied
    /// and saved, but the HUD is not asked to refresh.
    /// </summary>
    public bool ReadyForUpdate;
    /// <summary>
    /// Read-only access to the serialized reference, which Init may have filled from the scene.
    /// </summary>
    public MissionData MissionData => misionData;
    
    void Awake()
    {
        // The first instance keeps itself across scene loads; any later duplicate is destroyed at
        // once. Init is not called here, so mission state stays empty until some caller runs Init.
        if (control == null) {
            control = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (control != this) {
            Destroy(gameObject);
        }
    }

    public bool IsHaveMissionSpecial()
    {
        bool result = false;
        try
        {
            // Expiry overrides everything. Otherwise a special mission left in the pool, one that
            // is active, or one awaiting a claim all count. Since && binds tighter than ||, the
            // null check guards only the pool's Count. Any exception thrown while reading these
            // values, such as from a null PlayerData.Current, makes the result false.
            result = !PlayerData.Current.IsSpecialMissionExpired && (specialMissionItems != null && specialMissionItems.Count > 0
                                                                    || MissionValue.currentSpecialMissionActive.Count > 0
                                                                    || MissionValue.waitingForSpecialClaim.Count > 0);
        }
        catch
        {
            result = false;
        }
        return result;
    }
    
    public void Init()
    {
        // The order matters. Pools are loaded first, then the active and waiting lists are rebuilt
        // from saved ids, and only after that does Instance count the slots and register listeners
        // for what was restored.
        try
        {
            // Unity objects overload the bool conversion, so both an unassigned reference and a
            // destroyed one count as missing here.
            if (!misionData)
            {
                misionData = FindObjectOfType<MissionData>();
                misionData.Init();
            }
            // Pools load only once. A second Init keeps the shrunken pool instead of reloading
            // items that were already handed out or dropped as complete.
            if (missionItems.Count == 0)
                missionItems = misionData.InitMission();
            if (MissionData.Instance.IsLoadSpecialMission && !PlayerData.Current.IsSpecialMissionExpired && specialMissionItems.Count == 0)
                specialMissionItems = MissionData.InitSpecialMission();

            // The active lists start as new copies of the staging lists. Because they are separate
            // list objects, the Clear calls at the end of Instance empty only the staging lists.
            MissionValue.currentMisionActive = new List<MissionItems>(MissionValue.currentMission);
            MissionValue.currentSpecialMissionActive = new List<SpecialMissionItems>(MissionValue.currentSpecialMission);
            
            // Each saved waiting id is looked up in the pool, and ids with no matching pool item
            // are dropped silently. The lambda reads i while Find runs inside this iteration, so
            // it always compares against the current id. Matches are appended to
            // MissionValue.waitingForClaim without clearing that list first.
            for (int i = 0; i < PlayerData.Current.waitingForClaimMission.Count; i++)
            {
                var missionI =
                    missionItems.Find((MissionItems value) =>
                    {
                        return value.id == PlayerData.Current.waitingForClaimMission[i];
                    });
                if (missionI != null)
                    MissionValue.waitingForClaim.Add(missionI);
            }
            
            // Restores the missions that were in progress when the data was last saved, matched by
            // id against the pool in the same way.
            for (int i = 0; i < PlayerData.Current.CurrentMissionActive.Count; i++)
            {
                var missionI = missionItems.Find((MissionItems value) =>
                {
                    return value.id == PlayerData.Current.CurrentMissionActive[i];
                });
                if (missionI != null)
                    MissionValue.currentMisionActive.Add(missionI);
            }

            // Special waiting and active missions are restored only while special missions are
            // enabled and not expired; otherwise the saved special ids are left untouched.
            if (MissionData.Instance.IsLoadSpecialMission && !PlayerData.Current.IsSpecialMissionExpired)
            {
                for (int i = 0; i < PlayerData.Current.WaitingForSpecialClaimMission.Count; i++)
                {
                    var missionI = specialMissionItems.Find((SpecialMissionItems value) =>
                    {
                        return value.id == PlayerData.Current.WaitingForSpecialClaimMission[i];
                    });
                    if (missionI != null)
                        MissionValue.waitingForSpecialClaim.Add(missionI);
                }
            
                for (int i = 0; i < PlayerData.Current.CurrentSpecialMissionActive.Count; i++)
                {
                    var missionI = specialMissionItems.Find((SpecialMissionItems value) =>
                    {
                        return value.id == PlayerData.Current.CurrentSpecialMissionActive[i];
                    });
                    if (missionI != null)
                        MissionValue.currentSpecialMissionActive.Add(missionI);
                }
            }
        }
        catch (Exception ex)
        {
            // A failure in loading or restoring is only logged. The second block still runs, so
            // totalValue, the picked missions and the reward listeners are set up even after a
            // partial restore.
            Debug.Log("MISSION ERROR:" + ex.Message);
        }
        try
        {
            // Must exist before Instance runs, because Instance writes mission targets into it
            // through SetTotalValue.
            totalValue = new TotalValueItemsInMission();
            Instance();
            InitReward();
        }
        catch (Exception ex)
        {
            Debug.Log("MISSION INSTANCE:" + ex.Message);
        }
    }
    private void InitReward()
    {
        // Hooks reward and claim events to this component. Each lambda casts the event's object
        // parameter, so a poster sending a value of another type makes the cast throw inside the
        // dispatch. OnResetNewMission is reached here with its default argument of true.
        EventDispatcher.Instance.RegisterListener(EventID.OnDiamondReward, (sender, param) => OnDiamondReward((int)param));
        EventDispatcher.Instance.RegisterListener(EventID.OnFishReward, (sender, param) => OnFishReward((int)param));
        EventDispatcher.Instance.RegisterListener(EventID.OnCoinReward, (sender, param) => OnCoinReward((int)param));
        EventDispatcher.Instance.RegisterListener(EventID.OnStarReward, (sender, param) => OnStarReward((int)param));
        EventDispatcher.Instance.RegisterListener(EventID.OnClaimFinish, (sender, param) =>  OnClaimFinish((MissionItems)param));
        EventDispatcher.Instance.RegisterListener(EventID.OnClaimFinishSpecial, (sender, param) =>  OnClaimFinishSpecial((SpecialMissionItems)param));
        EventDispatcher.Instance.RegisterListener(EventID.OnResetNewMission, (sender, param) => OnResetNewMission());
    }
    private void OnDisable()
    {
        // Banks elapsed whole minutes for each active mission type into its PlayerPrefs key before
        // the component stops. Example: RegisterListener stamped 7, and Time.time of 720 seconds
        // gives minute 12. A stored 2 then becomes 2 + (12 - 7) = 7. Types not listed, such as
        // Like, are skipped.
        for (int i = 0; i < MissionValue.currentMisionActive.Count; i++)
        {
            switch (MissionValue.currentMisionActive[i].misionType)
            {
                case MissionsType.EarnCoins:
                    // Time.time is in seconds and the int cast truncates, so only whole minutes
                    // count: 119 seconds gives 1.
                    PlayerPrefs.SetInt(MissionValue.prefEarnCoins, PlayerPrefs.GetInt(MissionValue.prefEarnCoins) + ((int)(Time.time / 60) - MissionValue.CurrentTimeEarnCoins));
                    break;
                case MissionsType.Dress:
                    PlayerPrefs.SetInt(MissionValue.prefDress, PlayerPrefs.GetInt(MissionValue.prefDress) + ((int)(Time.time / 60) - MissionValue.CurrentTimeDress));
                    break;
                case MissionsType.FeedCats:
                    PlayerPrefs.SetInt(MissionValue.prefFeedCats, PlayerPrefs.GetInt(MissionValue.prefFeedCats) + ((int)(Time.time / 60) - MissionValue.CurrentFeedCats));
                    break;
                case MissionsType.Fishing:
                    PlayerPrefs.SetInt(MissionValue.prefFising, PlayerPrefs.GetInt(MissionValue.prefFising) + ((int)(Time.time / 60) - MissionValue.CurrentTimeFishing));
                    break;
                case MissionsType.LevelUp:
                    PlayerPrefs.SetInt(MissionValue.prefLevelUp, PlayerPrefs.GetInt(MissionValue.prefLevelUp) + ((int)(Time.time / 60) - MissionValue.CurrentTimeLevelUp));
                    break;
                case MissionsType.TapCat:
                    PlayerPrefs.SetInt(MissionValue.prefTapCat, PlayerPrefs.GetInt(MissionValue.prefTapCat) + ((int)(Time.time / 60) - MissionValue.CurrentTimeTapCat));
                    break;
                case MissionsType.TookPhotos:
                    PlayerPrefs.SetInt(MissionValue.prefTookPhoto, PlayerPrefs.GetInt(MissionValue.prefTookPhoto) + ((int)(Time.time / 60) - MissionValue.CurrentTimeTookPhoto));
                    break;
                case MissionsType.Toy:
                    PlayerPrefs.SetInt(MissionValue.prefToy, PlayerPrefs.GetInt(MissionValue.prefToy) + ((int)(Time.time / 60) - MissionValue.CurrentTimeToy));
                    break;
                case MissionsType.Unbox:
                    PlayerPrefs.SetInt(MissionValue.prefUnbox, PlayerPrefs.GetInt(MissionValue.prefUnbox) + ((int)(Time.time / 60) - MissionValue.CurrentTimeUnbox));
                    break;
                case MissionsType.UnlockGarden:
                    PlayerPrefs.SetInt(MissionValue.prefUnlockGarden, PlayerPrefs.GetInt(MissionValue.prefUnlockGarden) + ((int)(Time.time / 60) - MissionValue.CurrentTimeUnlockGarden));
                    break;
                case MissionsType.Collect:
                    PlayerPrefs.SetInt(MissionValue.prefCollect, PlayerPrefs.GetInt(MissionValue.prefCollect) + ((int)(Time.time / 60) - MissionValue.CurrentTimeCollect));
                    break;
                default:
                    break;
            }
        }

        // Mirrors the registrations made in InitReward, one RemoveListener call per event ID.
        EventDispatcher.Instance.RemoveListener(EventID.OnDiamondReward, (sender, param) => OnDiamondReward((int)param));
        EventDispatcher.Instance.RemoveListener(EventID.OnFishReward, (sender, param) => OnFishReward((int)param));
        EventDispatcher.Instance.RemoveListener(EventID.OnCoinReward, (sender, param) => OnCoinReward((int)param));
        EventDispatcher.Instance.RemoveListener(EventID.OnStarReward, (sender, param) => OnStarReward((int)param));
        EventDispatcher.Instance.RemoveListener(EventID.OnClaimFinish, (sender, param) => OnClaimFinish((MissionItems)param));
        EventDispatcher.Instance.RemoveListener(EventID.OnClaimFinishSpecial, (sender, param) => OnClaimFinishSpecial((SpecialMissionItems)param));
        EventDispatcher.Instance.RemoveListener(EventID.OnResetNewMission, (sender, param) => OnResetNewMission());
    }
    private void SetDateSave(List<MissionItems> listMission)
    {
        // Replaces the staging list with a new list holding the given missions.
        MissionValue.currentMission = new List<MissionItems>(listMission);
    }
    public void Instance()
    {
        // Snapshot taken before any staging, so the fewer-than-three test further down sees the
        // counts as they stood on entry, not after specials were staged.
        int missionCount = MissionValue.waitingForClaim.Count + MissionValue.currentMisionActive.Count + MissionValue.currentMission.Count;
        
        // Registers targets and listeners for missions that Init restored, then sets the flag.
        // Later calls skip this block, since otherwise each call would register the same restored
        // missions again.
        if (!MissionValue.IsFirstTimePlayGame)
        {
            for (int i = 0; i < MissionValue.currentMisionActive.Count; i++)
            {
                SetTotalValue(MissionValue.currentMisionActive[i]);
                RegisterListener(MissionValue.currentMisionActive[i].misionType);
            }

            if (MissionData.Instance.IsLoadSpecialMission && !PlayerData.Current.IsSpecialMissionExpired)
            {
                for (int i = 0; i < MissionValue.currentSpecialMissionActive.Count; i++)
                {
                    SetTotalValue(MissionValue.currentSpecialMissionActive[i]);
                    RegisterListener(MissionValue.currentSpecialMissionActive[i].missionType, true);
                }
            }
            MissionValue.IsFirstTimePlayGame = true;
        }

        // A new special mission is staged only when no special is waiting, active or already
        // staged. Each call therefore adds at most one.
        if (MissionData.IsLoadSpecialMission && !PlayerData.Current.IsSpecialMissionExpired)
        {
            for (int i = 0; i < specialMissionItems.Count; i++)
            {
                // Specials already recorded as complete are dropped from the pool. The --i keeps
                // the index on the item that slid into the removed slot, so no pool entry is
                // skipped.
                if (!PlayerData.Current.MissionSpecialComplete.Contains(specialMissionItems[i].id)) 
                {
                    if (MissionValue.waitingForSpecialClaim.Count
                        + MissionValue.currentSpecialMissionActive.Count
                        + MissionValue.currentSpecialMission.Count > 0)
                    {
                        break;
                    }
                    else
                    {
                        // A special is staged only if it is not already held and no held special
                        // shares its missionType. One special per type keeps the single
                        // SPECIAL_TOY and COLLECT counters unambiguous.
                        if (!MissionValue.waitingForSpecialClaim.Contains(specialMissionItems[i])
                            && !MissionValue.currentSpecialMissionActive.Contains(specialMissionItems[i])
                            && MissionValue.currentSpecialMissionActive.Find(item => item.missionType == specialMissionItems[i].missionType) == null
                            && MissionValue.waitingForSpecialClaim.Find(item => item.missionType == specialMissionItems[i].missionType) == null)
                        {
                            MissionValue.currentSpecialMission.Add(specialMissionItems[i]);
                            specialMissionItems.Remove(specialMissionItems[i]);
                            // Stepping back after Remove revisits the index, which now holds the
                            // next pool item. On that pass the count above is no longer zero, so
                            // the scan ends.
                            --i;
                        }
                    }
                }
                else
                {
                    specialMissionItems.Remove(specialMissionItems[i]);
                    --i;
                }
            }
            // Activates what was staged. Each mission is added to the active list, its target is
            // recorded, its id is saved and its listener is registered with the dispatcher flag
            // set to true.
            for (int i = 0; i < MissionValue.currentSpecialMission.Count; i++)
            {
                MissionValue.currentSpecialMissionActive.Add(MissionValue.currentSpecialMission[i]);
                SetTotalValue(MissionValue.currentSpecialMission[i]);
                PlayerData.Current.CurrentSpecialMissionActive.Add(MissionValue.currentSpecialMission[i].id);
                RegisterListener(MissionValue.currentSpecialMission[i].missionType, true);
            }
        }
        
        // Regular missions are refilled only when fewer than three existed on entry and a
        // MissionData reference is present.
        if (misionData != null && missionCount < 3)
        {
            for (int i = 0; i < missionItems.Count; i++)
            {
                // The scan stops at the first item above the player's level, so items after it are
                // not reached in this call even if their level is lower. The order of the pool
                // decides which missions are offered.
                if (missionItems[i].level > PlayerData.Current.Level)
                    break;
                if (!PlayerData.Current.missionComplete.Contains(missionItems[i].id))
                {
                    // Caps the three lists at three missions in total. Example: one waiting and
                    // one active sum to 2, so one more item is staged. On the next eligible item
                    // the sum is 3, which is above 2, and the scan ends.
                    if (MissionValue.waitingForClaim.Count
                        + MissionValue.currentMisionActive.Count
                        + MissionValue.currentMission.Count > 2)
                    {
                        break;
                    }
                    else
                    {
                        if (!MissionValue.waitingForClaim.Contains(missionItems[i])
                            && !MissionValue.currentMisionActive.Contains(missionItems[i]))
                        {
                            // A LevelUp mission whose level the player has already passed is
                            // removed from the pool instead of being offered, since OnLevelUp
                            // would have nothing left to wait for.
                            if (missionItems[i].misionType == MissionsType.LevelUp
                            && missionItems[i].level < PlayerData.Current.Level)
                            {
                                missionItems.RemoveAt(i);
                                --i;
                            }
                            else if (MissionValue.currentMisionActive.Find(item => item.misionType == missionItems[i].misionType) == null
                                && MissionValue.waitingForClaim.Find(item => item.misionType == missionItems[i].misionType) == null
                                && MissionValue.currentMission.Find(item => item.misionType == missionItems[i].misionType) == null)
                            {
                                MissionValue.currentMission.Add(missionItems[i]);
                                missionItems.Remove(missionItems[i]);
                                --i;
                            }
                        }
                    }
                }
                else
                {
                    // Missions already in missionComplete are removed from the pool, with --i
                    // keeping the scan on the next item.
                    missionItems.Remove(missionItems[i]);
                    --i;
                }
            }
            // Moves each staged regular mission into the active list, records its target, saves
            // its id and registers its listener with the default flag.
            for (int i = 0; i < MissionValue.currentMission.Count; i++)
            {
                MissionValue.currentMisionActive.Add(MissionValue.currentMission[i]);
                SetTotalValue(MissionValue.currentMission[i]);
                PlayerData.Current.CurrentMissionActive.Add(MissionValue.currentMission[i].id);
                RegisterListener(MissionValue.currentMission[i].misionType);
            }
        }
           
        // Saves the new active ids, then empties both staging lists. The next call and the count
        // in OnResetNewMission then see only the active and waiting missions.
        PlayerData.Save();
        MissionValue.currentMission.Clear();
        MissionValue.currentSpecialMission.Clear();
    }
    private void SetTotalValue(MissionItems items)
    {
        // Each overload passes the other argument as null, so the shared method below handles
        // either kind.
        SetTotalValue(items, null);
    }

    private void SetTotalValue(SpecialMissionItems items)
    {
        SetTotalValue(null, items);
    }

    private void SetTotalValue(MissionItems itemM, SpecialMissionItems itemS)
    {
        // Only types with a numeric goal are recorded; LevelUp, Dress, TookPhotos, UnlockGarden
        // and Like keep no target here. Each assignment overwrites the field, so it holds the
        // target of the last mission of that type.
        if (itemM != null)
        {
            switch (itemM.misionType)
            {
                case MissionsType.Unbox:
                    totalValue.Unbox = itemM.totalProcess;
                    break;
                case MissionsType.EarnCoins:
                    totalValue.EarnCoins = itemM.totalProcess;
                    break;
                case MissionsType.Fishing:
                    totalValue.Fishing = itemM.totalProcess;
                    break;
                case MissionsType.TapCat:
                    totalValue.TapCat = itemM.totalProcess;
                    break;
                case MissionsType.Toy:
                    totalValue.Toy = itemM.totalProcess;
                    break;
                case MissionsType.FeedCats:
                    totalValue.FeedCats = itemM.totalProcess;
                    break;
                case MissionsType.Collect:
                    totalValue.Collect = itemM.totalProcess;
                    break;
            }
        }

        if (itemS != null)
        {
            // For special missions only Collect is recorded, in the same Collect field that a
            // regular Collect mission would use.
            switch (itemS.missionType)
            {
                case MissionsType.Collect:
                    totalValue.Collect = itemS.TotalProcess;
                    break;
            }
        }
    }
    private void RegisterListener(MissionsType type, bool actionB = false)
    {
        // Attaches the matching handler and stamps a start minute for the type: whole minutes of
        // play time plus the minutes already banked in PlayerPrefs. Example: Time.time of 300
        // seconds gives 5, with 2 banked, so the stamp is 7. The actionB flag is passed to the
        // dispatcher unchanged.
        switch (type)
        {
            case MissionsType.LevelUp:
                EventDispatcher.Instance.RegisterListener(EventID.OnLevelUp, (sender, param) => OnLevelUp(), actionB);
                MissionValue.CurrentTimeLevelUp = (int)(Time.time / 60) + PlayerPrefs.GetInt(MissionValue.prefLevelUp);
                break;
            case MissionsType.Dress:
                EventDispatcher.Instance.RegisterListener(EventID.OnDressYourCat, (sender, param) => OnDress((string)param), actionB);
                // After the handler is attached, the clothes every cat currently wears are posted
                // as OnDressYourCat events, so a Dress mission can complete from an outfit already
                // on. Registering first means the handler is in place when these posts go out. The
                // replay is skipped when the simulation instance is null.
                if (MonoSingleton<SimulationInstanceBehaviour>.Instance != null){
                    for (int k = 0; k < MonoSingleton<SimulationInstanceBehaviour>.Instance.gardenList.Count; k++){
                        for (int j = 0; j < MonoSingleton<SimulationInstanceBehaviour>.Instance.gardenList[k].meowList.Count; j++){
                            string currentID = MonoSingleton<SimulationInstanceBehaviour>.Instance.gardenList[k].meowList[j].IDClothItems();
                            EventDispatcher.Instance.PostEvent(EventID.OnDressYourCat, currentID);
                        }
                    }
                }
                MissionValue.CurrentTimeDress = (int)(Time.time / 60) + PlayerPrefs.GetInt(MissionValue.prefDress);
                break;
            case MissionsType.EarnCoins:
                EventDispatcher.Instance.RegisterListener(EventID.OnEarnCoins, (sender, param) => OnEarnCoins((int)param), actionB);
                MissionValue.CurrentTimeEarnCoins = (int)(Time.time / 60) + PlayerPrefs.GetInt(MissionValue.prefEarnCoins);
                break;
            case MissionsType.FeedCats:
                EventDispatcher.Instance.RegisterListener(EventID.OnFeedCats, (sender, param) => OnFeedCats((int)param), actionB);
                MissionValue.CurrentFeedCats = (int)(Time.time / 60) + PlayerPrefs.GetInt(MissionValue.prefFeedCats);
                break;
            case MissionsType.Fishing:
                EventDispatcher.Instance.RegisterListener(EventID.OnFising, (sender, param) => OnFishing((int)param), actionB);
                MissionValue.CurrentTimeFishing = (int)(Time.time / 60) + PlayerPrefs.GetInt(MissionValue.prefFising);
                break;
            case MissionsType.TapCat:
                EventDispatcher.Instance.RegisterListener(EventID.OnTapCat, (sender, param) => OnTapCat((int)param), actionB);
                MissionValue.CurrentTimeTapCat = (int)(Time.time / 60) + PlayerPrefs.GetInt(MissionValue.prefTapCat);
                break;
            case MissionsType.TookPhotos:
                EventDispatcher.Instance.RegisterListener(EventID.OnTookPhoto, (sender, param) => OnTookPhoto((MissionValue.TookPhotoType)param), actionB);
                MissionValue.CurrentTimeTookPhoto = (int)(Time.time / 60) + PlayerPrefs.GetInt(MissionValue.prefTookPhoto);
                break;
            case MissionsType.Toy:
                EventDispatcher.Instance.RegisterListener(EventID.OnToy, (sender, param) => OnToy((MissionValue.ToyType)param), actionB);
                MissionValue.CurrentTimeToy = (int)(Time.time / 60) + PlayerPrefs.GetInt(MissionValue.prefToy);
                break;
            case MissionsType.Unbox:
                EventDispatcher.Instance.RegisterListener(EventID.OnUnbox, (sender, param) => OnUnbox((MissionValue.UnboxType)param), actionB);
                MissionValue.CurrentTimeUnbox = (int)(Time.time / 60) + PlayerPrefs.GetInt(MissionValue.prefUnbox);
                break;
            case MissionsType.UnlockGarden:
                EventDispatcher.Instance.RegisterListener(EventID.OnUnlockGadern, (sender, param) => OnUnlockGarden((string)param), actionB);
                // Replays every garden already unlocked, so an UnlockGarden mission for one of
                // them can complete right away, after its handler has been attached.
                for (int k = 0; k < PlayerData.Current.gardens.Count; k++)
                {
                    if (PlayerData.Current.gardens[k].isUnblock)
                        EventDispatcher.Instance.PostEvent(EventID.OnUnlockGadern, PlayerData.Current.gardens[k].mID);
                }
                MissionValue.CurrentTimeUnlockGarden = (int)(Time.time / 60) + PlayerPrefs.GetInt(MissionValue.prefUnlockGarden);
                break;
            case MissionsType.Collect:
                EventDispatcher.Instance.RegisterListener(EventID.OnCollect, (sender, param) => OnCollect((string)param), actionB);
                MissionValue.CurrentTimeCollect = (int)(Time.time / 60) + PlayerPrefs.GetInt(MissionValue.prefCollect);
                break;
            // Like is the only type without a time stamp, and OnDisable banks nothing for it.
            case MissionsType.Like:
                EventDispatcher.Instance.RegisterListener(EventID.OnLikeSocial, (sender, param) => OnLike((MissionValue.LikeSocialType)param), actionB);
                break;
        }
    }
    /// <summary>
    /// UnregisterListener
    /// </summary>
    private void RemoveListener(MissionsType type, bool actionB = false)
    {
        
        // Turns the stored stamp into the minutes elapsed since it. With a stamp of 7 and
        // Time.time of 720 seconds, the field becomes 12 - 7 = 5. Like falls through this switch
        // unchanged.
        switch (type)
        {
            case MissionsType.EarnCoins:
                MissionValue.CurrentTimeEarnCoins = (int)(Time.time / 60) - MissionValue.CurrentTimeEarnCoins;
                break;
            case MissionsType.Dress:
                MissionValue.CurrentTimeDress = (int)(Time.time / 60) - MissionValue.CurrentTimeDress;
                break;
            case MissionsType.FeedCats:
                MissionValue.CurrentFeedCats = (int)(Time.time / 60) - MissionValue.CurrentFeedCats;
                break;
            case MissionsType.Fishing:
                MissionValue.CurrentTimeFishing = (int)(Time.time / 60) - MissionValue.CurrentTimeFishing;
                break;
            case MissionsType.LevelUp:
                MissionValue.CurrentTimeLevelUp = (int)(Time.time / 60) - MissionValue.CurrentTimeLevelUp;
                break;
            case MissionsType.TapCat:
                MissionValue.CurrentTimeTapCat = (int)(Time.time / 60) - MissionValue.CurrentTimeTapCat;
                break;
            case MissionsType.TookPhotos:
                MissionValue.CurrentTimeTookPhoto = (int)(Time.time / 60) - MissionValue.CurrentTimeTookPhoto;
                break;
            case MissionsType.Toy:
                MissionValue.CurrentTimeToy = (int)(Time.time / 60) - MissionValue.CurrentTimeToy;
                break;
            case MissionsType.Unbox:
                MissionValue.CurrentTimeUnbox = (int)(Time.time / 60) - MissionValue.CurrentTimeUnbox;
                break;
            case MissionsType.UnlockGarden:
                MissionValue.CurrentTimeUnlockGarden = (int)(Time.time / 60) - MissionValue.CurrentTimeUnlockGarden;
                break;
            case MissionsType.Collect:
                MissionValue.CurrentTimeCollect = (int)(Time.time / 60) - MissionValue.CurrentTimeCollect;
                break;
        }

        // Writes the elapsed minutes under literal key names rather than through the
        // MissionValue.pref fields used by OnDisable and RegisterListener.
        switch (type)
        {
            case MissionsType.EarnCoins:
                PlayerPrefs.SetInt("CurrentTimeEarnCoins", MissionValue.CurrentTimeEarnCoins);
                break;
            case MissionsType.Dress:
                PlayerPrefs.SetInt("CurrentTimeDress", MissionValue.CurrentTimeDress);
                break;
            case MissionsType.FeedCats:
                PlayerPrefs.SetInt("CurrentFeedCats", MissionValue.CurrentFeedCats);
                break;
            case MissionsType.Fishing:
                PlayerPrefs.SetInt("CurrentTimeFishing", MissionValue.CurrentTimeFishing);
                break;
            case MissionsType.LevelUp:
                PlayerPrefs.SetInt("CurrentTimeLevelUp", MissionValue.CurrentTimeLevelUp);
                break;
            case MissionsType.TapCat:
                PlayerPrefs.SetInt("CurrentTimeTapCat", MissionValue.CurrentTimeTapCat);
                break;
            case MissionsType.TookPhotos:
                PlayerPrefs.SetInt("CurrentTimeTookPhoto", MissionValue.CurrentTimeTookPhoto);
                break;
            case MissionsType.Toy:
                PlayerPrefs.SetInt("CurrentTimeToy", MissionValue.CurrentTimeToy);
                break;
            case MissionsType.Unbox:
                PlayerPrefs.SetInt("CurrentTimeUnbox", MissionValue.CurrentTimeUnbox);
                break;
            case MissionsType.UnlockGarden:
                PlayerPrefs.SetInt("CurrentTimeUnlockGarden", MissionValue.CurrentTimeUnlockGarden);
                break;
            case MissionsType.Collect:
                PlayerPrefs.SetInt("CurrentTimeCollect", MissionValue.CurrentTimeCollect);
                break;
        }
        // Calls RemoveListener on the dispatcher with the same event ID, handler shape and actionB
        // flag that RegisterListener used for the type.
        switch (type)
        {
            case MissionsType.LevelUp:
                EventDispatcher.Instance.RemoveListener(EventID.OnLevelUp, (sender, param) => OnLevelUp(), actionB);
                break;
            case MissionsType.Dress:
                EventDispatcher.Instance.RemoveListener(EventID.OnDressYourCat, (sender, param) => OnDress((string)param), actionB);
                break;
            case MissionsType.EarnCoins:
                EventDispatcher.Instance.RemoveListener(EventID.OnEarnCoins, (sender, param) => OnEarnCoins((int)param), actionB);
                break;
            case MissionsType.FeedCats:
                EventDispatcher.Instance.RemoveListener(EventID.OnFeedCats, (sender, param) => OnFeedCats((int)param), actionB);
                break;
            case MissionsType.Fishing:
                EventDispatcher.Instance.RemoveListener(EventID.OnFising, (sender, param) => OnFishing((int)param), actionB);
                break;
            case MissionsType.TapCat:
                EventDispatcher.Instance.RemoveListener(EventID.OnTapCat, (sender, param) => OnTapCat((int)param), actionB);
                break;
            case MissionsType.TookPhotos:
                EventDispatcher.Instance.RemoveListener(EventID.OnTookPhoto, (sender, param) => OnTookPhoto((MissionValue.TookPhotoType)param), actionB);
                break;
            case MissionsType.Toy:
                EventDispatcher.Instance.RemoveListener(EventID.OnToy, (sender, param) => OnToy((MissionValue.ToyType)param), actionB);
                break;
            case MissionsType.Unbox:
                EventDispatcher.Instance.RemoveListener(EventID.OnUnbox, (sender, param) => OnUnbox((MissionValue.UnboxType)param), actionB);
                break;
            case MissionsType.UnlockGarden:
                EventDispatcher.Instance.RemoveListener(EventID.OnUnlockGadern, (sender, param) => OnUnlockGarden((string)param), actionB);
                break;
            case MissionsType.Collect:
                EventDispatcher.Instance.RemoveListener(EventID.OnCollect, (sender, param) => OnCollect((string)param), actionB);
                break;
            case MissionsType.Like:
                EventDispatcher.Instance.RemoveListener(EventID.OnLikeSocial, (sender, param) => OnLike((MissionValue.LikeSocialType)param), actionB);
                break;
        }
    }

    private void OnLike(MissionValue.LikeSocialType type)
    {
        // Moves each active Like mission whose social type matches into waitingForClaim. The
        // PlayerData id lists change only when the id is neither waiting nor complete, but the
        // mission object itself is moved in either case. It also raises the finish count, saves
        // and asks the HUD to refresh.
        for (int i = 0; i < MissionValue.currentMisionActive.Count; i++) {
            if (MissionValue.currentMisionActive[i].misionType == MissionsType.Like) {
                if (type == MissionValue.currentMisionActive[i].social) {
                    MissionValue.waitingForClaim.Add(MissionValue.currentMisionActive[i]);
                    if (!PlayerData.Current.waitingForClaimMission.Contains(MissionValue.currentMisionActive[i].id) && !PlayerData.Current.missionComplete.Contains(MissionValue.currentMisionActive[i].id)) {
                        PlayerData.Current.waitingForClaimMission.Add(MissionValue.currentMisionActive[i].id);
                        PlayerData.Current.CurrentMissionActive.Remove(MissionValue.currentMisionActive[i].id);
                    }
                    MissionValue.currentMisionActive.Remove(MissionValue.currentMisionActive[i]);
                    GameConsts.NumberOfMissionFinish++;
                    PlayerData.Save();
                    UpdateHud();
                }
            }
        }
    }

    private void OnCollect(string mID)
    {
        // Maps the collected item id to a CollectType. Null, empty or unlisted ids leave None.
        // Several ids share a type: "0.2" and "0.3" both give StripedBulbs, and every listed id
        // ending in .5 gives ColorBombs.
        MissionValue.CollectType value = MissionValue.CollectType.None;
        if (!string.IsNullOrEmpty(mID))
        {
            switch (mID)
            {
                case "0.0": value = MissionValue.CollectType.SolidBulbs; break;
                case "0.2":
                case "0.3": value = MissionValue.CollectType.StripedBulbs; break;
                case "0.4": value = MissionValue.CollectType.DotsBulbs; break;
                case "0.5": value = MissionValue.CollectType.ColorBombs; break;
                case "1.0": value = MissionValue.CollectType.SolidPines; break;
                case "1.2":
                case "1.3": value = MissionValue.CollectType.StripedPines; break;
                case "1.4": value = MissionValue.CollectType.DotsPines; break;
                case "1.5": value = MissionValue.CollectType.ColorBombs; break;
                case "2.0": value = MissionValue.CollectType.SolidBalls; break;
                case "2.2":
                case "2.3": value = MissionValue.CollectType.StripedBalls; break;
                case "2.4": value = MissionValue.CollectType.DotsBalls; break;
                case "2.5": value = MissionValue.CollectType.ColorBombs; break;
                case "3.0": value = MissionValue.CollectType.NormalHeart; break;
                case "3.2":
                case "3.3": value = MissionValue.CollectType.StripedHeart; break;
                case "3.4": value = MissionValue.CollectType.BorderedHeart; break;
                case "3.5": value = MissionValue.CollectType.ColorBombs; break;
                case "4.0": value = MissionValue.CollectType.SolidBow; break;
                case "4.2":
                case "4.3": value = MissionValue.CollectType.StripedBows; break;
                case "4.4": value = MissionValue.CollectType.DotsBows; break;
                case "4.5": value = MissionValue.CollectType.ColorBombs; break;
                case "5.0": value = MissionValue.CollectType.SolidBells; break;
                case "5.2":
                case "5.3": value = MissionValue.CollectType.StripedBells; break;
                case "5.4": value = MissionValue.CollectType.DotsBells; break;
                case "5.5": value = MissionValue.CollectType.ColorBombs; break;
                case "7.0": value = MissionValue.CollectType.CommonBoxes; break;
                case "8.0": value = MissionValue.CollectType.RareBoxes; break;
                case "9.0": value = MissionValue.CollectType.LegendaryBoxes; break;
                case "10.0": value = MissionValue.CollectType.Stars; break;
                case "11.0": value = MissionValue.CollectType.Leaf; break;
                case "12.0": value = MissionValue.CollectType.Ecards; break;
                case "13.0": value = MissionValue.CollectType.EasterEgg; break;
            }
        }

        // Only special Collect missions whose collectType equals the mapped value advance here. An
        // id that maps to None advances only a mission whose collectType is also None.
        for (int i = 0; i < MissionValue.currentSpecialMissionActive.Count; i++)
        {
            if (MissionValue.currentSpecialMissionActive[i].missionType == MissionsType.Collect)
            {
                if (MissionValue.currentSpecialMissionActive[i].collectType == value)
                {
                    // Each matching event adds one, clamped to the mission's TotalProcess, so the
                    // equality test below is enough to detect the goal. Example: a TotalProcess of
                    // 5 with a stored 4 becomes 5, and the mission moves to
                    // waitingForSpecialClaim.
                    PlayerData.Current.currentItemProcess["COLLECT"] = Mathf.Clamp(PlayerData.Current.currentItemProcess["COLLECT"] + 1, 0, MissionValue.currentSpecialMissionActive[i].TotalProcess);
                    if (PlayerData.Current.currentItemProcess["COLLECT"] == MissionValue.currentSpecialMissionActive[i].TotalProcess)
                    {
                        // The listener is removed before the mission changes lists. The PlayerData
                        // special ids are moved from active to waiting to match the in-memory
                        // lists, then the data is saved.
                        RemoveListener(MissionsType.Collect, true);
                        MissionValue.waitingForSpecialClaim.Add(MissionValue.currentSpecialMissionActive[i]);
                        PlayerData.Current.CurrentSpecialMissionActive.Remove(MissionValue.currentSpecialMissionActive[i].id);
                        PlayerData.Current.WaitingForSpecialClaimMission.Add(MissionValue.currentSpecialMissionActive[i].id);
                        MissionValue.currentSpecialMissionActive.Remove(MissionValue.currentSpecialMissionActive[i]);
                        GameConsts.NumberOfMissionFinish++;
                        PlayerData.Save();
                    }
                    UpdateHud();
                }
            }
        }
    }
    private void OnLevelUp()
    {
        // A LevelUp mission completes once the player's level is above the mission's level: a
        // level-5 mission finishes when the player reaches 6. No listener is removed here, so
        // later level-ups keep arriving.
        for (int i = 0; i < MissionValue.currentMisionActive.Count; i++)
        {
            if (MissionValue.currentMisionActive[i].misionType == MissionsType.LevelUp)
            {
                if (MissionValue.currentMisionActive[i].level < PlayerData.Current.Level)
                {
                    MissionValue.waitingForClaim.Add(MissionValue.currentMisionActive[i]);
                    PlayerData.Current.waitingForClaimMission.Add(MissionValue.currentMisionActive[i].id);
                    PlayerData.Current.CurrentMissionActive.Remove(MissionValue.currentMisionActive[i].id);
                    MissionValue.currentMisionActive.Remove(MissionValue.currentMisionActive[i]);
                    GameConsts.NumberOfMissionFinish++;
                    PlayerData.Save();
                    UpdateHud();
                }
            }
        }
    }
    private void OnTapCat(int value)
    {
        for (int i = 0; i < MissionValue.currentMisionActive.Count; i++)
        {
            if (MissionValue.currentMisionActive[i].misionType == MissionsType.TapCat)
            {
                // Adds the tap count from the event, clamped to the range 0 to totalValue.TapCat,
                // so a negative value cannot push progress below zero. Reaching the target removes
                // the listener and moves the mission to waiting; UpdateHud runs either way.
                PlayerData.Current.currentItemProcess["TAPCAT"] = Mathf.Clamp(PlayerData.Current.currentItemProcess["TAPCAT"] + value, 0, totalValue.TapCat);
                if (PlayerData.Current.currentItemProcess["TAPCAT"] >= totalValue.TapCat)
                {
                    RemoveListener(MissionsType.TapCat);
                    MissionValue.waitingForClaim.Add(MissionValue.currentMisionActive[i]);
                    PlayerData.Current.waitingForClaimMission.Add(MissionValue.currentMisionActive[i].id);
                    PlayerData.Current.CurrentMissionActive.Remove(MissionValue.currentMisionActive[i].id);
                    MissionValue.currentMisionActive.Remove(MissionValue.currentMisionActive[i]);
                    GameConsts.NumberOfMissionFinish++;
                    PlayerData.Save();
                }
                UpdateHud();
            }
        }
    }
    private void OnDress(string ListID)
    {
        // Special Dress missions are checked first, and only while special missions are loaded.
        if (MissionData.Instance.IsLoadSpecialMission)
        {
            for (int i = 0; i < MissionValue.currentSpecialMissionActive.Count; i++)
            {
                if (MissionValue.currentSpecialMissionActive[i].missionType == MissionsType.Dress)
                {
                    // The incoming ids are split on ':' and compared lower-cased and trimmed.
                    // Example: "Hat01 : Scarf02" checked against the required ids hat01 and
                    // boots03 gives a count of 1.
                    string[] arrayClothComeIn = ListID.Trim().ToLower().Split(':');
                    List<string> clothComeIn = new List<string>();
                    for (int j = 0; j < arrayClothComeIn.Length; j++)
                    {
                        clothComeIn.Add(arrayClothComeIn[j].ToLower().Trim());
                    }
                    int count = 0;
                    for (int j = 0; j < MissionValue.currentSpecialMissionActive[i].clothesID.Count; j++)
                    {
                        if (clothComeIn.Contains(MissionValue.currentSpecialMissionActive[i].clothesID[j].ID.Trim().ToLower()))
                            count++;
                    }
                    // A partial match still stores the full incoming list in IdListSpecial,
                    // overwriting any earlier value.
                    if (count > 0)
                    {
                        PlayerData.Current.IdListSpecial = string.Empty;
                        PlayerData.Current.IdListSpecial = ListID;
                    }
                    // Every required id must be present to complete. A mission with an empty
                    // clothesID list passes at once with a count of 0.
                    if (count >= MissionValue.currentSpecialMissionActive[i].clothesID.Count)
                    {
                        RemoveListener(MissionsType.Dress);
                        MissionValue.waitingForSpecialClaim.Add(MissionValue.currentSpecialMissionActive[i]);
                        PlayerData.Current.WaitingForSpecialClaimMission.Add(MissionValue.currentSpecialMissionActive[i].id);
                        PlayerData.Current.CurrentSpecialMissionActive.Remove(MissionValue.currentSpecialMissionActive[i].id);
                        MissionValue.currentSpecialMissionActive.Remove(MissionValue.currentSpecialMissionActive[i]);
                        GameConsts.NumberOfMissionFinish++;
                        PlayerData.Save();
                    }
                    UpdateHud();
                }
            }
        }
        // The regular loop runs for the same event, so one outfit can advance both a special and a
        // regular Dress mission. Here the outfit is kept in IdList instead of IdListSpecial.
        for (int i = 0; i < MissionValue.currentMisionActive.Count; i++)
        {
            if (MissionValue.currentMisionActive[i].misionType == MissionsType.Dress)
            {   
                string[] arrayClothComeIn = ListID.Trim().ToLower().Split(':');
                List<string> clothComeIn = new List<string>();
                for (int j = 0; j < arrayClothComeIn.Length; j++)
                {
                    clothComeIn.Add(arrayClothComeIn[j].ToLower().Trim());
                }
                int count = 0;
                for (int j = 0; j < MissionValue.currentMisionActive[i].clothesID.Count; j++)
                {
                    if (clothComeIn.Contains(MissionValue.currentMisionActive[i].clothesID[j].ID.Trim().ToLower()))
                        count++;
                }
                if (count > 0)
                {
                    PlayerData.Current.IdList = string.Empty;
                    PlayerData.Current.IdList = ListID;
                }
                if (count >= MissionValue.currentMisionActive[i].clothesID.Count)
                {
                    RemoveListener(MissionsType.Dress);
                    MissionValue.waitingForClaim.Add(MissionValue.currentMisionActive[i]);
                    PlayerData.Current.waitingForClaimMission.Add(MissionValue.currentMisionActive[i].id);
                    PlayerData.Current.CurrentMissionActive.Remove(MissionValue.currentMisionActive[i].id);
                    MissionValue.currentMisionActive.Remove(MissionValue.currentMisionActive[i]);
                    GameConsts.NumberOfMissionFinish++;
                    PlayerData.Save();
                }
                UpdateHud();
            }
        }
    }
    private void OnEarnCoins(int Value)
    {
        for (int i = 0; i < MissionValue.currentMisionActive.Count; i++)
        {
            if (MissionValue.currentMisionActive[i].misionType == MissionsType.EarnCoins)
            {
                // Adds the coin amount from the event, clamped to the target. Example: with a
                // target of 500 and 480 stored, an event of 50 gives 500 and completes the
                // mission.
                PlayerData.Current.currentItemProcess["EARNCOINS"] = Mathf.Clamp(PlayerData.Current.currentItemProcess["EARNCOINS"] + Value, 0, totalValue.EarnCoins);
                if (PlayerData.Current.currentItemProcess["EARNCOINS"] >= totalValue.EarnCoins)
                {
                    RemoveListener(MissionsType.EarnCoins);
                    MissionValue.waitingForClaim.Add(MissionValue.currentMisionActive[i]);
                    PlayerData.Current.waitingForClaimMission.Add(MissionValue.currentMisionActive[i].id);
                    PlayerData.Current.CurrentMissionActive.Remove(MissionValue.currentMisionActive[i].id);
                    MissionValue.currentMisionActive.Remove(MissionValue.currentMisionActive[i]);
                    GameConsts.NumberOfMissionFinish++;
                    PlayerData.Save();
                }
                UpdateHud();
            }
        }
    }
    private void OnFeedCats(int value)
    {
        for (int i = 0; i < MissionValue.currentMisionActive.Count; i++)
        {
            if (MissionValue.currentMisionActive[i].misionType == MissionsType.FeedCats)
            {
                // Adds one per event whatever value the event carries, up to totalValue.FeedCats.
                PlayerData.Current.currentItemProcess["FEEDCATS"] = Mathf.Clamp(PlayerData.Current.currentItemProcess["FEEDCATS"] + 1, 0, totalValue.FeedCats);
                if (PlayerData.Current.currentItemProcess["FEEDCATS"] >= totalValue.FeedCats)
                {
                    RemoveListener(MissionsType.FeedCats);
                    MissionValue.waitingForClaim.Add(MissionValue.currentMisionActive[i]);
                    PlayerData.Current.waitingForClaimMission.Add(MissionValue.currentMisionActive[i].id);
                    PlayerData.Current.CurrentMissionActive.Remove(MissionValue.currentMisionActive[i].id);
                    MissionValue.currentMisionActive.Remove(MissionValue.currentMisionActive[i]);
                    GameConsts.NumberOfMissionFinish++;
                    PlayerData.Save();
                }
                UpdateHud();
            }
        }
    }
    private void OnFishing(int value)
    {
        for (int i = 0; i < MissionValue.currentMisionActive.Count; i++)
        {
            if (MissionValue.currentMisionActive[i].misionType == MissionsType.Fishing)
            {
                // Adds the caught amount from the event, clamped to the range 0 to
                // totalValue.Fishing.
                PlayerData.Current.currentItemProcess["FISHING"] = Mathf.Clamp(PlayerData.Current.currentItemProcess["FISHING"] + value, 0, totalValue.Fishing);
                if (PlayerData.Current.currentItemProcess["FISHING"] >= totalValue.Fishing)
                {
                    RemoveListener(MissionsType.Fishing);
                    MissionValue.waitingForClaim.Add(MissionValue.currentMisionActive[i]);
                    PlayerData.Current.waitingForClaimMission.Add(MissionValue.currentMisionActive[i].id);
                    PlayerData.Current.CurrentMissionActive.Remove(MissionValue.currentMisionActive[i].id);
                    MissionValue.currentMisionActive.Remove(MissionValue.currentMisionActive[i]);
                    GameConsts.NumberOfMissionFinish++;
                    PlayerData.Save();
                }
                UpdateHud();
            }
        }
    }
    private void OnTookPhoto(MissionValue.TookPhotoType type)
    {
        for (int i = 0; i < MissionValue.currentMisionActive.Count; i++)
        {
            if (MissionValue.currentMisionActive[i].misionType == MissionsType.TookPhotos)
            {
                // A matching mission that needs a share starts a wait instead of completing. While
                // IsCallingSharePhoto is set, other matching share missions are neither started
                // nor completed by this method.
                if (!IsCallingSharePhoto)
                {
                    if (MissionValue.currentMisionActive[i].requireSharephoto && type == MissionValue.currentMisionActive[i].tookPhotoType)
                    {
                        IsCallingSharePhoto = true;
                        // Sets the shared share state to Other before waiting. The coroutine then
                        // polls until something outside this method changes that state.
                        GameConsts.shareSocial = ShareSocial.Other;
                        if (!ReferenceEquals(sharePhotoWait, null))
                        {
                            StopCoroutine(sharePhotoWait);
                        }
                        // StartCoroutine runs the coroutine body up to its first yield at once, so
                        // WaitingForSharePhoto reads the mission at index i before this loop can
                        // change the list. continue skips the direct-completion check for this
                        // mission.
                        sharePhotoWait = StartCoroutine(WaitingForSharePhoto(i));
                        continue;
                    } 
                }
                // Missions without a share requirement complete on the matching photo type alone.
                if (type == MissionValue.currentMisionActive[i].tookPhotoType && !MissionValue.currentMisionActive[i].requireSharephoto)
                {
                    MissionValue.waitingForClaim.Add(MissionValue.currentMisionActive[i]);
                    PlayerData.Current.waitingForClaimMission.Add(MissionValue.currentMisionActive[i].id);
                    PlayerData.Current.CurrentMissionActive.Remove(MissionValue.currentMisionActive[i].id);
                    MissionValue.currentMisionActive.Remove(MissionValue.currentMisionActive[i]);
                    GameConsts.NumberOfMissionFinish++;
                    PlayerData.Save();
                    UpdateHud();
                }   
            }
        }
    }
    /// <summary>
    /// Polls the share state every 0.2 seconds until it leaves Other. Only True completes the
    /// mission that stood at the index when the wait began, if it is still active.
    /// </summary>
    private IEnumerator WaitingForSharePhoto(int Index)
    {
        // Kept as an object reference, so later removals that shift indices do not matter. If the
        // mission was skipped or removed during the wait, the Contains check fails and nothing is
        // granted.
        var mission = MissionValue.currentMisionActive[Index];
        while (GameConsts.shareSocial == ShareSocial.Other)
        {
            yield return new WaitForSeconds(0.2f);
        }
        if (GameConsts.shareSocial == ShareSocial.True && MissionValue.currentMisionActive.Contains(mission))
        {
            MissionValue.waitingForClaim.Add(mission);
            PlayerData.Current.waitingForClaimMission.Add(mission.id);
            PlayerData.Current.CurrentMissionActive.Remove(mission.id);
            MissionValue.currentMisionActive.Remove(mission);
            GameConsts.NumberOfMissionFinish++;
            PlayerData.Save();
            UpdateHud();
        }
        // Both values are reset in every outcome, including a declined share, so the next photo
        // event can start a fresh wait.
        IsCallingSharePhoto = false;
        GameConsts.shareSocial = ShareSocial.Other;
    }
    private void OnToy(MissionValue.ToyType type)
    {
        if (MissionData.Instance.IsLoadSpecialMission)
        {
            for (int i = 0; i < MissionValue.currentSpecialMissionActive.Count; i++)
            {
                if (MissionValue.currentSpecialMissionActive[i].missionType == MissionsType.Toy)
                {
                    if (type == MissionValue.currentSpecialMissionActive[i].toyType)
                    {
                        // Special Toy progress uses its own SPECIAL_TOY key and the special
                        // mission's TotalProcess, so it runs apart from a regular Toy mission's
                        // TOY counter. Each event of the matching toyType adds one.
                        PlayerData.Current.currentItemProcess["SPECIAL_TOY"] = Mathf.Clamp(PlayerData.Current.currentItemProcess["SPECIAL_TOY"] + 1, 0, MissionValue.currentSpecialMissionActive[i].TotalProcess);
                        if (PlayerData.Current.currentItemProcess["SPECIAL_TOY"] >= MissionValue.currentSpecialMissionActive[i].TotalProcess)
                        {
                            RemoveListener(MissionsType.Toy, true);
                            MissionValue.waitingForSpecialClaim.Add(MissionValue.currentSpecialMissionActive[i]);
                            PlayerData.Current.WaitingForSpecialClaimMission.Add(MissionValue.currentSpecialMissionActive[i].id);
                            PlayerData.Current.CurrentSpecialMissionActive.Remove(MissionValue.currentSpecialMissionActive[i].id);
                            MissionValue.currentSpecialMissionActive.Remove(MissionValue.currentSpecialMissionActive[i]);
                            GameConsts.NumberOfMissionFinish++;
                            PlayerData.Save();
                        }
                        UpdateHud();
                        
                    }
                }
            }
        }
        for (int i = 0; i < MissionValue.currentMisionActive.Count; i++)
        {
            if (MissionValue.currentMisionActive[i].misionType==MissionsType.Toy)
            {
                if (MissionValue.currentMisionActive[i].toyType == type)
                {
                    // Each event of the mission's toyType adds one, up to totalValue.Toy.
                    PlayerData.Current.currentItemProcess["TOY"] = Mathf.Clamp(PlayerData.Current.currentItemProcess["TOY"] + 1, 0, totalValue.Toy);
                    if (PlayerData.Current.currentItemProcess["TOY"] >= totalValue.Toy)
                    {
                        RemoveListener(MissionsType.Toy);
                        if (MissionData.Instance.IsLoadSpecialMission)
                        {
                            RemoveListener(MissionsType.UnlockGarden);
                        }
                        MissionValue.waitingForClaim.Add(MissionValue.currentMisionActive[i]);
                        PlayerData.Current.waitingForClaimMission.Add(MissionValue.currentMisionActive[i].id);
                        PlayerData.Current.CurrentMissionActive.Remove(MissionValue.currentMisionActive[i].id);
                        MissionValue.currentMisionActive.Remove(MissionValue.currentMisionActive[i]);
                        GameConsts.NumberOfMissionFinish++;
                        PlayerData.Save();
                    }
                    UpdateHud();
                }
            }
        }
    }
    private void OnUnbox(MissionValue.UnboxType type)
    {
        for (int i = 0; i < MissionValue.currentMisionActive.Count; i++)
        {
            if (MissionValue.currentMisionActive[i].misionType==MissionsType.Unbox)
            {
                if (type == MissionValue.currentMisionActive[i].unboxType)
                {
                    // Only events of the mission's unboxType count, one per event, up to
                    // totalValue.Unbox.
                    PlayerData.Current.currentItemProcess["UNBOX"] = Mathf.Clamp(PlayerData.Current.currentItemProcess["UNBOX"] + 1, 0, totalValue.Unbox);
                    if (PlayerData.Current.currentItemProcess["UNBOX"] >= totalValue.Unbox)
                    {
                        RemoveListener(MissionsType.Unbox);
                        MissionValue.waitingForClaim.Add(MissionValue.currentMisionActive[i]);
                        PlayerData.Current.waitingForClaimMission.Add(MissionValue.currentMisionActive[i].id);
                        PlayerData.Current.CurrentMissionActive.Remove(MissionValue.currentMisionActive[i].id);
                        MissionValue.currentMisionActive.Remove(MissionValue.currentMisionActive[i]);
                        GameConsts.NumberOfMissionFinish++;
                        PlayerData.Save();
                    }
                    UpdateHud();
                }
            }
        }
    }
    private void OnUnlockGarden(string mID)
    {

        // Maps the garden id to a GardenType. Any other id leaves None, which matches only a
        // mission whose gardenType is also None.
        MissionValue.GardenType type = MissionValue.GardenType.None;
        if (!string.IsNullOrEmpty(mID))
        {
            switch (mID)
            {
                case "GardenFall": type = MissionValue.GardenType.RedLeveasGarden; break;
                case "GardenWinter": type = MissionValue.GardenType.FrozenBamBooGarden; break;
                case "GardenGalaxy": type = MissionValue.GardenType.GalaxyGarden; break;
                case "GardenCandy": type = MissionValue.GardenType.CandyGarden; break;
            }
        }

        // The special loop runs first, so one unlock can complete both a special and a regular
        // mission for the same garden.
        if (MissionData.Instance.IsLoadSpecialMission)
        {
            for (int i = 0; i < MissionValue.currentSpecialMissionActive.Count; i++)
            {
                if (MissionValue.currentSpecialMissionActive[i].missionType == MissionsType.UnlockGarden)
                {
                    if (type == MissionValue.currentSpecialMissionActive[i].gardenType)
                    {
                        RemoveListener(MissionsType.UnlockGarden, true);
                        MissionValue.waitingForSpecialClaim.Add(MissionValue.currentSpecialMissionActive[i]);
                        PlayerData.Current.WaitingForSpecialClaimMission.Add(MissionValue.currentSpecialMissionActive[i].id);
                        PlayerData.Current.CurrentSpecialMissionActive.Remove(MissionValue.currentSpecialMissionActive[i].id);
                        MissionValue.currentSpecialMissionActive.Remove(MissionValue.currentSpecialMissionActive[i]);
                        GameConsts.NumberOfMissionFinish++;
                        PlayerData.Save();
                        UpdateHud();
                    }
                }
            }
        }
        for (int i = 0; i < MissionValue.currentMisionActive.Count; i++)
        {
            if (MissionValue.currentMisionActive[i].misionType == MissionsType.UnlockGarden)
            {
                if (type == MissionValue.currentMisionActive[i].gardenType)
                {
                    RemoveListener(MissionsType.UnlockGarden);
                    if (MissionData.Instance.IsLoadSpecialMission)
                    {
                        RemoveListener(MissionsType.UnlockGarden);
                    }
                    MissionValue.waitingForClaim.Add(MissionValue.currentMisionActive[i]);
                    PlayerData.Current.waitingForClaimMission.Add(MissionValue.currentMisionActive[i].id);
                    PlayerData.Current.CurrentMissionActive.Remove(MissionValue.currentMisionActive[i].id);
                    MissionValue.currentMisionActive.Remove(MissionValue.currentMisionActive[i]);
                    GameConsts.NumberOfMissionFinish++;
                    PlayerData.Save();
                    UpdateHud();
                }
            }
        }
    }
    private void OnDiamondReward(int param)
    {
        // Reward handlers add the event amount straight to the player's balance. Nothing is saved
        // in these handlers.
        PlayerData.Current.diamond += param;
    }
    private void OnFishReward(int param)
    {
        StartCoroutine(RewardFish(param));
    }
    private IEnumerator RewardFish(int param)
    {
        // Fish are added after a one-second delay, and the food bowl display is then updated with
        // the new total.
        yield return new WaitForSeconds(1f);
        PlayerData.Current.fish += param;
        MonoSingleton<SimulationInstanceBehaviour>.Instance.foodBowl.UpdateFoodNumber(PlayerData.Current.fish);
    }
    private void OnCoinReward(int param)
    {
        PlayerData.Current.coin += param;
    }
    private void OnStarReward(int param)
    {
        // Converts stars at five each: 3 stars pass 15 to calculateLevelUp, along with the current
        // level and exp.
        MonoSingleton<SimulationInstanceBehaviour>.Instance.calculateLevelUp(PlayerData.Current.Level, PlayerData.Current.exp, param * 5);
    }
    private void OnClaimFinishSpecial(SpecialMissionItems items)
    {
        // Progress for the claimed type is reset before the membership check, so it is zeroed even
        // when the item is not waiting for a claim.
        switch (items.missionType)
        {
            case MissionsType.Collect:
                PlayerData.Current.currentItemProcess["COLLECT"] = 0;
                break;
            case MissionsType.Dress:
                PlayerData.Current.IdListSpecial = string.Empty;
                break;
            case MissionsType.Toy:
                PlayerData.Current.currentItemProcess["SPECIAL_TOY"] = 0;
                break;
        }
        if (MissionValue.waitingForSpecialClaim.Contains(items))
        {
            // Exceptions in this block, including any from DoAction, are swallowed, and
            // OnResetSpecialMission still runs to offer the next special mission.
            try
            {
                PlayerData.Current.MissionSpecialComplete.Add(items.id);
                MissionValue.waitingForSpecialClaim.Remove(items);
                PlayerData.Current.WaitingForSpecialClaimMission.Remove(items.id);
                // Balances the increment made when the mission reached waiting.
                GameConsts.NumberOfMissionFinish--;
                if (MissionData.Instance.IsLoadSpecialMission)
                {
                    ActionMission.Instance.DoAction(items.idAction);
                }
            }
            catch
            {

            }
            OnResetSpecialMission();
        }
        // Refreshes the coin, diamond and level displays and saves, whether or not a claim took
        // place.
        MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);
        MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateLevelUI();
        PlayerData.Save();
    }
    private void OnClaimFinish(MissionItems items)
    {
        // Zeroes the progress key of the claimed type. LevelUp, TookPhotos and UnlockGarden keep
        // no counter, and Dress clears the saved outfit list instead.
        switch (items.misionType)
        {
            case MissionsType.EarnCoins:
                PlayerData.Current.currentItemProcess["EARNCOINS"] = 0;
                break;
            case MissionsType.FeedCats:
                PlayerData.Current.currentItemProcess["FEEDCATS"] = 0;
                break;
            case MissionsType.Fishing:
                PlayerData.Current.currentItemProcess["FISHING"] = 0;
                break;
            case MissionsType.Dress:
                PlayerData.Current.IdList = string.Empty;
                break;
            case MissionsType.LevelUp:
                break;
            case MissionsType.TapCat:
                PlayerData.Current.currentItemProcess["TAPCAT"] = 0;
                break;
            case MissionsType.TookPhotos:
                break;
            case MissionsType.Toy:
                PlayerData.Current.currentItemProcess["TOY"] = 0;
                break;
            case MissionsType.UnlockGarden:
                break;
            case MissionsType.Unbox:
                PlayerData.Current.currentItemProcess["UNBOX"] = 0;
                break;
        }
        if (MissionValue.waitingForClaim.Contains(items))
        {
            try
            {
                PlayerData.Current.missionComplete.Add(items.id);
                MissionValue.waitingForClaim.Remove(items);
                PlayerData.Current.waitingForClaimMission.Remove(items.id);
                GameConsts.NumberOfMissionFinish--;
            }
            catch
            {

            }
            // Refills the regular slots; true is forwarded to MissionHud.ResetLayout.
            OnResetNewMission(true);
        }
        MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);
        MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateLevelUI();
        PlayerData.Save();
    }

    public void DoSkipMission(int missionID, bool SpecialMission = false)
    {
        // Completes an active mission without a claim, moving it straight from active to complete.
        // NumberOfMissionFinish only rises when a mission reaches waiting, so it is left unchanged
        // here. An unknown id changes nothing, but the refill, refresh and save still run.
        if (SpecialMission)
        {
            var item = MissionValue.currentSpecialMissionActive.Find(mission => mission.id == missionID);
            try
            {
                if (item != null)
                {
                    PlayerData.Current.MissionSpecialComplete.Add(item.id);
                    MissionValue.currentSpecialMissionActive.Remove(item);
                    PlayerData.Current.CurrentSpecialMissionActive.Remove(item.id);
                }
            }
            catch
            {

            }
            // Offers a new special mission in place of the skipped one.
            OnResetSpecialMission();
        }
        else
        {
            var item = MissionValue.currentMisionActive.Find(mission => mission.id == missionID);
            try
            {
                if (item != null)
                {
                    PlayerData.Current.missionComplete.Add(item.id);
                    MissionValue.currentMisionActive.Remove(item);
                    PlayerData.Current.CurrentMissionActive.Remove(item.id);
                }
            }
            catch
            {
                
            }
            // Unlike the claim path, false is forwarded to ResetLayout.
            OnResetNewMission(false);
        } 
        MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(true);
        MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateLevelUI();
        PlayerData.Save();
    }
    
    private void OnResetNewMission(bool waitingForReset = true)
    {
        
        // Uses the three-slot limit from Instance. With two missions left after a claim or skip,
        // Instance refills and the HUD layout is rebuilt; with three or more, only the HUD values
        // refresh.
        if (MissionValue.waitingForClaim.Count + MissionValue.currentMisionActive.Count + MissionValue.currentMission.Count < 3)
        {
            Instance();
            MissionHud.Instance.ResetLayout(waitingForReset);
        }
        else
        {
            UpdateHud();
        }
    }
    
    public void OnResetSpecialMission()
    {
        // Calls Instance with no check, which can also refill the regular slots when fewer than
        // three are held, before the special panel is reset.
        Instance();
        MissionHud.Instance.ResetSpecialMission();
    }
    private void UpdateHud()
    {
        // Returns without touching MissionHud.Instance until ReadyForUpdate is set.
        if (!ReadyForUpdate) return;
        MissionHud.Instance.UpdateHud();
    }
}
