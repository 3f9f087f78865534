/*
 * Fills a cat detail dialog from a MeowBehaviour and lets the player rename the cat and change its
 * equipped cloth. Show clears the four ClothHolder slots and the preview skeleton. It then applies
 * the rate textures, skin, cloth, experience bar, texts and localized labels. The slots call back
 * into fixClothToSlot and the wing methods during drag and drop, and they read mMeoW and
 * meowAttachHelper, so Show must run before any slot is used.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using System;
using System.Collections.Generic;

public class CatInfo : Dialog
{
	public UnityEngine.Texture[] panelSprites;
	public UnityEngine.Texture[] avatarSprites;
	public MeowBehaviour mMeoW;
	public BitmapNumber txtLevel;
	public UnityEngine.UI.Text txtBelly;
	public UnityEngine.UI.Text txtLive;
	public UnityEngine.UI.Text txtRate;
	public UnityEngine.UI.Text txtType;
	public UnityEngine.UI.InputField txtName;
	public UnityEngine.UI.RawImage Panel;
	public UnityEngine.UI.RawImage Avatar;
	public SkeletonAnimation AvatarCat;
	public MeowAttachHelper meowAttachHelper;
	public UnityEngine.RectTransform expBar;
	public UnityEngine.RectTransform expTail;
	public ClothHolder HatHolder;
	public ClothHolder FaceHolder;
	public ClothHolder NecklaceHolder;
	public ClothHolder WingHolder;
	/// <summary>
	/// Makes InitDefault run only on the first Show.
	/// </summary>
	private bool isInited;
	protected override void Init()
	{
		base.Init ();
	}

	void OnDestroy ()
	{
		for (int i=0; i<panelSprites.Length; i++) {
			Resources.UnloadAsset (panelSprites [i]);
			panelSprites [i] = null;
		}
		for (int i=0; i<avatarSprites.Length; i++) {
			Resources.UnloadAsset (avatarSprites [i]);
			avatarSprites [i] = null;
		}
	}

	public void Show (MeowBehaviour meow)
	{
		if (!isInited) {
			txtLevel.InitDefault ();
			isInited = true;
		}
		// Clearing first stops cloth from a previously shown cat from staying in slots that the
		// new cat leaves empty.
		reset ();
		mMeoW = meow;
		initColor (mMeoW.meowProperties.rate);
		initAvatar (mMeoW.meowProperties.skin.ToString (), mMeoW.meowProperties.cloth);
		initExpBar (mMeoW.meowProperties.exp, mMeoW.meowProperties.ExpToLevelUp);
		txtLevel.setValue (mMeoW.meowProperties.level);
		txtBelly.text = mMeoW.meowProperties.BellyString; 
		txtLive.text = mMeoW.meowProperties.Location; 
		txtRate.text = mMeoW.meowProperties.Rate;
		txtType.text = mMeoW.meowProperties.Type;
		txtName.text = mMeoW.meowProperties.name;

        LoadLanguage();
	}

    void LoadLanguage()
    {
        // Labels are found by position. Children 0 to 3 of txtBelly's parent get the type, rate,
        // live and belly captions, so reordering that hierarchy swaps the captions.
        Text _children = txtBelly.transform.parent.GetChild(0).GetComponent<Text>();
        _children.text = Singleton<GameText>.Instance.CAT_TYPE;
        _children = txtBelly.transform.parent.GetChild(1).GetComponent<Text>();
        _children.text = Singleton<GameText>.Instance.CAT_RATE;
        _children = txtBelly.transform.parent.GetChild(2).GetComponent<Text>();
        _children.text = Singleton<GameText>.Instance.CAT_LIVE;
        _children = txtBelly.transform.parent.GetChild(3).GetComponent<Text>();
        _children.text = Singleton<GameText>.Instance.CAT_BELLY;
    }

	void initColor (MeowRate rate)
	{
		// Any rate other than RARE (1) or LEGENDARY (2) uses index 0, so both texture arrays need
		// at least three entries.
		int i = 0;
		if (rate == MeowRate.RARE)
			i = 1;
		else if (rate == MeowRate.LEGENDARY)
			i = 2;
		Panel.texture = panelSprites [i];
		Avatar.texture = avatarSprites [i];
	}
	void initAvatar (string name, Dictionary<string, string> cloth)
	{
		AvatarCat.skeleton.SetSkin (name);
        // All four keys must be present in cloth. An empty value leaves that slot as reset.
        string hatid = cloth["Head"];
        string faceid = cloth["Face"];
        string neckid = cloth["Neck"];
        string wingid = cloth["Wings"];
		if(hatid!=string.Empty)
		{
            string path = hatid;
            // Only the head id is cut at '#' here: "cap#2" gives "cap" to the preview and image,
            // while mChildID keeps "cap#2". SetImage strips the suffix itself for the other slots.
            if (hatid.IndexOf('#')>= 0)
            {
                path = hatid.Split('#')[0];
            }
            meowAttachHelper.SetCloth("Head",path);
			HatHolder.ClothIcon.SetActive(false);
			HatHolder.SetImage("Head",path);
            HatHolder.mChildID = hatid;
		}
		if(faceid!=string.Empty)
		{
			meowAttachHelper.SetCloth("Face",faceid);
			FaceHolder.ClothIcon.SetActive(false);
			FaceHolder.SetImage("Face",faceid);
            FaceHolder.mChildID = faceid;
		}
		if(neckid!=string.Empty)
		{
			meowAttachHelper.SetCloth("Neck",neckid);
			NecklaceHolder.ClothIcon.SetActive(false);
			NecklaceHolder.SetImage("Neck",neckid);
            NecklaceHolder.mChildID = neckid;
		}
		if(wingid!=string.Empty)
		{
			meowAttachHelper.SetCloth("Wings",wingid);
			WingHolder.ClothIcon.SetActive(false);
			WingHolder.SetImage("Wings",wingid);
            WingHolder.mChildID = wingid;
		}

	}

	void initExpBar (int exp, int expfornextlvl)
	{
		// The scale is set back to one first so the ratio does not multiply the previous cat's
		// bar. For example, exp 30 of 120 gives a 0.25-wide bar, and expfornextlvl of -1 forces a
		// full bar.
		expBar.localScale = Vector3.one;
		float percentage = (float)exp / (float)expfornextlvl;
		if (expfornextlvl == -1) {
			percentage = 1;
		}


		Vector3 scale = expBar.localScale;
		scale.x *= percentage;
		expBar.localScale = scale;

		// The tail sits at the filled width, scaled by the first child's x scale, plus half of its
		// own scaled width.
		float posX = (percentage * expBar.sizeDelta.x) * expBar.GetChild (0).localScale.x + (expTail.sizeDelta.x * expTail.localScale.x / 2);
		Vector3 temp = expTail.localPosition;
		temp.x = posX;
		expTail.localPosition = temp;
	}

	public void endOfDisappear ()
	{
		gameObject.transform.parent.gameObject.SetActive (false);
	}

	public void reset ()
	{
		meowAttachHelper.SetToDefault ();

		HatHolder.ResetClothHolder ();

		FaceHolder.ResetClothHolder ();

		NecklaceHolder.ResetClothHolder ();

		WingHolder.ResetClothHolder ();

        // ResetClothHolder leaves mChildID untouched, so it is cleared here. An empty id is what
        // makes a slot ignore drags.
        HatHolder.mChildID = string.Empty;

        FaceHolder.mChildID = string.Empty;

        NecklaceHolder.mChildID = string.Empty;

        WingHolder.mChildID = string.Empty;
	}

	public void ResetWing ()
	{
        meowAttachHelper.ResetWings();
	}

	public void fixClothToSlot ()
	{
		// A drop on any slot ends up here. Only objects tagged "clothitem" are routed, and they go
		// to the holder whose type matches mType.
		if (PanelItemBehaviour.Instance.currentDraggingObject == null)
			return;
		if (PanelItemBehaviour.Instance.currentDraggingObject.tag != "clothitem")
			return;
		ClothItemBehaviour clothitem = PanelItemBehaviour.Instance.currentDraggingObject as ClothItemBehaviour;
		if (clothitem.mType == "Head") {
			HatHolder.OnDrop ();
		} else if (clothitem.mType == "Face") {
			FaceHolder.OnDrop ();
		} else if (clothitem.mType == "Neck") {
			NecklaceHolder.OnDrop ();
		} else if (clothitem.mType == "Wings") {
			WingHolder.OnDrop ();
		}
	}
	
	public void OnEditDone(){
        // An empty name skips the filter and is saved as is.
        if (!string.IsNullOrEmpty(txtName.text))
        {
            txtName.text = MonoSingleton<SocialController>.Instance.FilterBadWord(txtName.text);
        }
		mMeoW.meowProperties.name = txtName.text;
		mMeoW.SaveCatData();
	}

	/// <summary>
	/// Does the same as ResetWing. The wing slot calls DisableWing when equipping and ResetWing
	/// when emptying.
	/// </summary>
	public void DisableWing ()
	{
		meowAttachHelper.ResetWings ();
	}
	
	public override void OnTouchCloseButton ()
	{
		SoundController.Instance.playButtonSound ();
		SimulationInstanceBehaviour.Instance.closePanelItem ();
	}
}
