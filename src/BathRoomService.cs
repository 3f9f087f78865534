/*
 * Periodically marks one eligible cat as dirty and restores saved dirty cats on load, keeping a
 * separate timestamp in PlayerPrefs for each garden type. Load waits 0.2 seconds. StartLoad then
 * reads the saved timestamp for the current garden type, reapplies the dirty states from
 * PlayerData.Current.MewoInDirty and starts a check that repeats every TimeReload seconds. A check
 * creates a dirty cat only when more than TimeEnd hours have passed since the timestamp, and it
 * resets the timestamp only if a cat was actually picked. RemoveDrityCat clears an entry and
 * saves, and OnDisable stops the repeating check.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class BathRoomService : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDisable, so it is null whenever no enabled instance exists.
    /// </summary>
    public static BathRoomService Instance;
    /// <summary>
    /// Start of the current dirty interval; the fixed early default means that with no saved key
    /// the first check already finds more than TimeEnd hours elapsed.
    /// </summary>
    public DateTime TimeRemain = new DateTime(2016, 1, 12);
    public int TimeEnd = 47;
    /// <summary>
    /// Seconds between checks, 600, used as the InvokeRepeating period.
    /// </summary>
    public int TimeReload = 60 * 10; //10mins

    void Awake()
    {
        Instance = this;
    }

    public void Load()
    {   
        Invoke("StartLoad", 0.2f);
    }
    void StartLoad()
    {
        if (PlayerData.Current.GardenTypeId == (int)GardenType.Earth)
        {
            if (PlayerPrefs.HasKey("[BathRoom] IsOutOfService Earth"))
                TimeRemain = DateTime.Parse(PlayerPrefs.GetString("[BathRoom] IsOutOfService Earth"));
            LoadDirtyCat();
            InvokeRepeating("InvokeLoopTime", 1, TimeReload);
        }
        else
        {
            if (PlayerPrefs.HasKey("[BathRoom] IsOutOfService Sky"))
                TimeRemain = DateTime.Parse(PlayerPrefs.GetString("[BathRoom] IsOutOfService Sky"));
            LoadDirtyCat();
            InvokeRepeating("InvokeLoopTime", 1, TimeReload);
        }
    }
    void InvokeLoopTime()
    {
        // The test is strictly greater: with TimeEnd 47, a timestamp 47.5 hours old triggers, but
        // one exactly 47 hours old waits for a later check. If no cat qualifies, the timestamp
        // stays old, so the attempt repeats every TimeReload seconds.
        if ((DateTime.Now - TimeRemain).TotalHours > TimeEnd)
        {
            if (CreateDirtyCat())
            {
                TimeRemain = DateTime.Now;
                if (PlayerData.Current.GardenTypeId == (int)GardenType.Earth)
                    PlayerPrefs.SetString("[BathRoom] IsOutOfService Earth", TimeRemain.ToString());
                else
                    PlayerPrefs.SetString("[BathRoom] IsOutOfService Sky", TimeRemain.ToString());
            }
        }
    }
    bool CreateDirtyCat()
    {
        List<MeowBehaviour> dirtyCandidates = new List<MeowBehaviour>();
        // Candidates are cats above level 3 in unblocked gardens that are not already in
        // MewoInDirty, which also keeps the Add below from hitting a duplicate key.
        for (int i = 0; i < SimulationInstanceBehaviour.Instance.gardenList.Count; i++)
        {
     
            if (SimulationInstanceBehaviour.Instance.gardenList[i].mInfo.isUnblock)
            {
                for (int j = 0; j < SimulationInstanceBehaviour.Instance.gardenList[i].meowList.Count; j++)
                {
                    if (SimulationInstanceBehaviour.Instance.gardenList[i].meowList[j].meowProperties.level
                        > 3 && !PlayerData.Current.MewoInDirty.ContainsKey(SimulationInstanceBehaviour.Instance.gardenList[i].meowList[j].meowProperties.id))
                    {
                        dirtyCandidates.Add(SimulationInstanceBehaviour.Instance.gardenList[i].meowList[j]);
                    }
                }
            }
        }

        if (dirtyCandidates.Count > 0)
        {
      
            // Random.Range with int bounds excludes the maximum, so each candidate is equally
            // likely; with 4 candidates the index is 0 to 3.
            MeowBehaviour mw = dirtyCandidates[UnityEngine.Random.Range(0, dirtyCandidates.Count)];
            if (mw != null)
            {              
                if (PlayerData.Current.GardenTypeId == (int)GardenType.Earth)
                {
                    PlayerData.Current.MewoInDirty.Add(mw.meowProperties.id, (int)DirtyCat.Type.Soap);
                    mw.DirtyStart(DirtyCat.Type.Soap);
                }
                else
                {
                    PlayerData.Current.MewoInDirty.Add(mw.meowProperties.id, (int)DirtyCat.Type.Soap);
                    mw.DirtyStart(DirtyCat.Type.Soap);
                }
                return true;
            }
        }
        return false;
    }
    void LoadDirtyCat()
    {
        // Each stored id is matched against every garden's cat list; ids with no matching cat are
        // skipped, and any stored type other than Soap is restored as Cut.
        for (int i = 0; i < PlayerData.Current.MewoInDirty.Count; i++)
        {
            for (int j = 0; j < SimulationInstanceBehaviour.Instance.gardenList.Count; j++)
            {
                int meowId = PlayerData.Current.MewoInDirty.Keys.ElementAt(i);
                int meowIndex = SimulationInstanceBehaviour.Instance.gardenList[j].meowList.FindIndex(obj => obj.meowProperties.id == meowId);

                if (meowIndex > -1)
                {
         
                    int type = PlayerData.Current.MewoInDirty[meowId];
                    if (type == (int)DirtyCat.Type.Soap)
                    {
                        SimulationInstanceBehaviour.Instance.gardenList[j].meowList[meowIndex].DirtyStart(DirtyCat.Type.Soap);
                    }
                    else
                    {
                        SimulationInstanceBehaviour.Instance.gardenList[j].meowList[meowIndex].DirtyStart(DirtyCat.Type.Cut);
                    }
                }
            }
        }
    }
    void OnDisable()
    {
        CancelInvoke();
        Instance = null;
    }
    public void RemoveDrityCat(int id)
    {
        if (PlayerData.Current.MewoInDirty.ContainsKey(id))
        {
            PlayerData.Current.MewoInDirty.Remove(id);
            PlayerData.Save();
        }
    }
    /// <summary>
    /// Any garden type other than Earth or Sky falls through the switch and reloads nothing.
    /// </summary>
    public void RefresBathRoom(GardenType gardenType)
    {
        switch (gardenType)
        {
            case GardenType.Earth:
                Load();
                break;
            case GardenType.Sky:
                Load();
                break;
        }
    }
}
