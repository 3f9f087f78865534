/*
 * Dresses a Spine character by keeping one AtlasRegionAttacher per slot name, created lazily from
 * a Resources prefab, parented under this object and set up on first request. SetCloth maps a slot
 * and item id to attachers and sets their regions, while the reset methods clear attachers already
 * created. Awake must run first to seed every MeowSlot name.
 */
using System;
using System.Collections.Generic;
using Spine.Unity.Modules;
using UnityEngine;

public class MeowWearingHelper : MonoBehaviour
{
	Dictionary<string, AtlasRegionAttacher> dicAttacher;
	void Awake()
	{
		dicAttacher = new Dictionary<string, AtlasRegionAttacher>();
		foreach (MeowSlot type in Enum.GetValues(typeof(MeowSlot))) {
			dicAttacher.Add (type.ToString(), null);
		}
	}

	public string GetPath(string type)
	{
		return "prefabs/ai/clothattachers/"+type+"_Attacher";
	}
		
	public void SetCloth(string type, string id)
	{
		string[] ids = null;
		try {
			ids = id.Split('#');
		} catch {
			Debug.Log ("Error");
		}
		// The part before the first '#' is the region id; for "Head", a second part picks the pot,
		// so "12#3" sets region "12" and "pots_3".
		id = ids[0];
		AtlasRegionAttacher attacher = null;
		AtlasRegionAttacher attacher2 = null;
		// wings case
		if (type == "Wings") {	
			ShopItemProperty item = GameModel.Instance.getShopItemWithId(id, type);
			string wType = item.WingType;
			int nonBank = item.NonBlancing;
			if (wType == "H" || wType == "I") {
				attacher = GetAttacher (type + "_" + wType + "_1");
				attacher.SetRegion (id);	
			} else {
				attacher = GetAttacher (type + "_" + wType + "_1");
				attacher2 = GetAttacher (type + "_" + wType + "_2");
				if (nonBank == 1) {
					attacher.SetRegion (id + "1");
					attacher2.SetRegion (id + "2");
				} else {
					attacher.SetRegion (id);
					attacher2.SetRegion (id);
				}
			}
		} 
		else {
			attacher = GetAttacher (type);
			attacher.SetRegion (id);
		}

		if (type == "Head") {	// treeonPot case
			AtlasRegionAttacher treeParts = GetAttacher(MeowSlot.Treeonpot.ToString());
			if (ids.Length > 1) {
				treeParts.SetRegion ("pots_" + ids [1]);
			} else {
				treeParts.ClearAttachment ();
			}
		}
	}
	public AtlasRegionAttacher GetAttacher(string type)
	{
		
		AtlasRegionAttacher attacher = null;
		try {
			// A missing name throws here, is caught, and is added below, so composed wing names
			// become keys on first use.
			attacher = dicAttacher[type];
		} catch {
			Debug.Log ("Error");	
		}
		if (attacher == null) 
		{ 
			var handleObj = Instantiate(Resources.Load(GetPath(type))) as GameObject;
			handleObj.transform.SetParent (this.transform);
			dicAttacher[type] = handleObj.GetComponent<AtlasRegionAttacher> ();
			attacher = dicAttacher[type];
			attacher.Setup ();
		}
		return attacher;
	}
	public void ResetCloth(string type)
	{
		// This indexer has no guard, so a name that was never added throws.
		if(dicAttacher[type] != null) {
			dicAttacher[type].ClearAttachment();
		}
	}
	public void ResetCloth(MeowSlot type) {
		ResetCloth (type.ToString ());
		if (type == MeowSlot.Head)
			ResetCloth (MeowSlot.Treeonpot.ToString());
	}
	public void ResetWings()
	{
		int i;
		// Clears slots whose MeowSlot values are 3 through 10.
		for (i = 3; i < 11; i++) {
			ResetCloth (((MeowSlot)i).ToString());
		}
	}
	public void SetToDefault()
	{
		foreach(MeowSlot type in Enum.GetValues(typeof(MeowSlot))) {
			ResetCloth(type.ToString());
		}
	}
}
