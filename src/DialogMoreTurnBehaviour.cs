/*
 * Shown when a puzzle board runs out of moves, offering more turns for a fixed diamond price or a
 * rewarded video while showing what remains to collect. RewardHolder's children 0, 1 and 2 hold
 * gift boxes, a fish counter and collect pieces. Each loader method turns on its own child and
 * turns off the other two, so a caller invokes exactly one of them after opening. Success by
 * diamonds or video destroys the dialog and calls purchaseMoreTurnSuccess on the board, and
 * closing calls purchaseMoreTurnCancel. When diamonds are short the dialog is only disabled, so it
 * can be enabled again after the shop or prompt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogMoreTurnBehaviour : Dialog
{
    public Transform RewardHolder;
    
    public Text txtPrice;
    public Text txtReward;
    
    public Button btnAds;
    public Button btnNoAds;
    public Button btnClose;
    public Button btnBuy;
    
    /// <summary>
    /// Price is fixed here rather than read from GameModel; it fills txtPrice and is what
    /// OnTouchPlayButton checks and deducts.
    /// </summary>
    private const int MORE_TURN_DIAMOND = 5;

    protected override void Init()
    {
        base.Init();
        txtPrice.text = MORE_TURN_DIAMOND.ToString();
        
        // Labels are found by child-index paths, so the prefab's child order must stay as these
        // indices expect.
        Text text = AppManager.SafeGetChildComponent<Text>(this.transform, 1, 0);
        text.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, GameText.Instance.TEXT_TUTORIAL_DIALOG_OUT_OF_MOVES_TITLE);
        
        text = AppManager.SafeGetChildComponent<Text>(this.transform, 3);
        text.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, GameText.Instance.KEEP_COLLECTING);
        
        // txtReward is the label above RewardHolder's contents; its wording depends on the current
        // mode.
        txtReward.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        // Baking mode is the cake board and uses the cakes-left label. Every other mode uses the
        // generic reward label.
        if (GameModel.Instance.currentMode == GameMode.MODE_PLAY_BAKING)
        {
            AppManager.SafeSetText(txtReward, GameText.Instance.BAKING_CAKES_LEFT);
        }else
        {
            AppManager.SafeSetText(txtReward, GameText.Instance.REWARD_LEFT);
        }
        
        text = AppManager.SafeGetChildComponent<Text>(this.transform, 8, 0);
        text.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, GameText.Instance.TEXT_DIALOG_FREE);
        
    }
	protected override void OnEnable()
	{
		base.OnEnable ();
        // Readiness is re-read on every enable, including the re-enable after returning from the
        // shop in OnPurchaseFail.
        btnAds.interactable = AdsManager.Instance.GetIsReady(AdsId.moreTurn);

        if (btnAds.interactable)
        {
            // The label is white when an ad is ready and grey at half brightness otherwise, with
            // the no-ads button shown in its place.
            btnAds.transform.GetChild(0).GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
            btnNoAds.gameObject.SetActive(false);
        }
        else
        {
            btnAds.transform.GetChild(0).GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            btnNoAds.gameObject.SetActive(true);
        }
	}
    /// <summary>
    /// Fish variant: shows child 1 and writes the count into its second child's TextMesh, e.g. 12
    /// shows "12".
    /// </summary>
    public void loadMoreTurnFeedReward(int numofreward)
    {
        RewardHolder.GetChild(0).gameObject.SetActive(false);
        RewardHolder.GetChild(2).gameObject.SetActive(false);
        var m_rewardfish = RewardHolder.GetChild(1);
        m_rewardfish.gameObject.SetActive(true);
        TextMesh m_fishNum = m_rewardfish.GetChild(1).GetComponent<TextMesh>();
        m_fishNum.text = numofreward.ToString();
    }
    /// <summary>
    /// Gift variant: holder i receives box type giftlist[i], and holders past the list's end are
    /// hidden. With 2 gifts and 3 holders, holders 0 and 1 get boxes and holder 2 is hidden. The
    /// list must be no longer than the holder count, since GetChild throws for an index out of
    /// range.
    /// </summary>
    public void loadMoreTurnGiftReward(List<int> giftlist)
    {
        RewardHolder.GetChild(1).gameObject.SetActive(false);
        RewardHolder.GetChild(2).gameObject.SetActive(false);
        var m_boxhost = RewardHolder.GetChild(0);
        m_boxhost.gameObject.SetActive(true);
        for(int i=0;i<giftlist.Count;i++)
        {
            loadMoreTurnGiftType(m_boxhost.GetChild(i), giftlist[i]);
        }
        for(int i=giftlist.Count;i<m_boxhost.childCount;i++)
        {
            m_boxhost.GetChild(i).gameObject.SetActive(false);
        }
    }
    public void loadMoreTurnCollectReward(List<CollectPiece> collects, BoardBakingBehaviour board)
    {
        RewardHolder.GetChild(0).gameObject.SetActive(false);
        RewardHolder.GetChild(1).gameObject.SetActive(false);
        var m_boxhost = RewardHolder.GetChild(2);
        m_boxhost.gameObject.SetActive(true);
        // With a single piece, slot 0 is moved onto slot 1's position; slot 1 is then hidden by
        // the loop below.
        if(collects.Count==1)
        {
            m_boxhost.GetChild(0).transform.position = m_boxhost.GetChild(1).transform.position;
        }
        for(int i=0;i<collects.Count;i++)
        {
            // Each slot's sprite comes from the board by CollectID and its counter from
            // CollectNum, so the board passed must be the one that owns these pieces.
            m_boxhost.GetChild(i).GetComponent<SpriteRenderer>().sprite = board.GetCollectSprite(collects[i].CollectID);
            m_boxhost.GetChild(i).GetChild(0).GetComponent<TextMesh>().text = collects[i].CollectNum.ToString();
        }
        for(int i=collects.Count;i<m_boxhost.childCount;i++)
        {
            m_boxhost.GetChild(i).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Clears the holder, then loads the box prefab named for type 1, 2 or 3 (common, rare,
    /// legendary); only those three types map to a name.
    /// </summary>
    public void loadMoreTurnGiftType(Transform holder, int type)
    {
        holder.gameObject.SetActive(true);
        for(int i=0;i<holder.childCount;i++)
        {
            // Unity's Destroy takes effect at the end of the frame, so childCount stays fixed
            // while this loop runs.
            Destroy(holder.GetChild(i).gameObject);
        }
        string name = string.Empty;
        if (type == 1) name = "common";
        else if (type == 2) name = "rare";
        else if (type == 3) name = "legendary";
        // The new box is parented to the holder at unit scale and zero local offset, then its
        // Spine animation is initialised and put on the "overlay" sorting layer at order 2.
        GameObject gift = Instantiate(Resources.Load("prefabs/simulation/openbox/" + name)) as GameObject;
        gift.transform.SetParent(holder);
        gift.transform.localScale = Vector3.one;
        gift.transform.localPosition = Vector3.zero;
        
        SpineAnimationBehaviour skeletonGift = gift.GetComponent<SpineAnimationBehaviour>();
        skeletonGift.Init();
        skeletonGift.changeSortingLayer("overlay", 2);
    }
    public override void OnTouchCloseButton()
    {
        SoundController.Instance.playButtonSound();
        // Destroying the dialog happens before the board is told the offer was declined.
        hideWithAction(() =>
        {
            destroy();
            BoardBehaviours.Instance.purchaseMoreTurnCancel();
        });
    }

	public void OnTouchPlayButton() 
	{
		SoundController.Instance.playButtonSound();
	
		// The >= check lets exactly 5 diamonds buy, leaving 0.
		if (PlayerData.Current.diamond >= MORE_TURN_DIAMOND) 
        {
			OnPurchaseSuccess (MORE_TURN_DIAMOND);
        }
        else
        {
			OnPurchaseFail ();
        }
	}
	
	void OnPurchaseSuccess (int diamondCost) 
	{
        AnalyticManager.Instance.SetDiamondUseEvent(diamondCost, "MORE_TURNS", "NONE", "NONE");

		PlayerData.Current.diamond -= diamondCost;
		// Refreshes the puzzle view's diamond counter before the dialog hides.
		GameInstanceBehaviour.Instance.updateDiamond(true);
        
        hideWithAction(() =>
        {
            destroy();
            BoardBehaviours.Instance.purchaseMoreTurnSuccess();
        });
	}

	void OnPurchaseFail ()
	{
		hideWithAction (() => {
			// disable keeps this instance alive rather than destroying it. Returning from the shop
			// re-enables it and makes it AppManager's current dialog again; the other two prompt
			// callbacks only re-enable it.
			disable ();
			AppManager.ShowYesNo (GameText.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE,
                GameText.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_DESC,
				() => {
                    GameInstanceBehaviour.Instance.OpenShop ( OpenShopTo.Match3Diamonds, () => {
						enable();
						AppManager.mCurrentActiveDialog = this;
					});
                    IAPController.source = "MORE_TURNS";
				},() => enable(), () => enable());
		});
	}
    
    public void OnTouchVideoAdsButton()
    {
        SoundController.Instance.playButtonSound();

        // The failure callback is empty, so this class takes no action when the ad does not
        // reward.
        AdsManager.Instance.ShowRewardedVideoAds(AdsId.moreTurn, ()=>
        {
            AnalyticManager.Instance.SetRewardAdsPlayEvent("MORE_TURN");
            hideWithAction(() =>
            {
                destroy();
                BoardBehaviours.Instance.purchaseMoreTurnSuccess();
            });
        } , () =>
        {
        });
    }
    
    public void OnTouchNoAdsButton()
    {
        hideWithAction (() => {
            AppManager.ShowAlert (
                GameText.Instance.TEXT_ADS_NOT_AVAILABLE_TITLE, 
                GameText.Instance.TEXT_ADS_NOT_AVAILABLE_DESC, 
                () => {
                
                    // Both alert callbacks build a new dialog and refill it by mode number. Mode 3
                    // casts the board to BoardBakingBehaviour for cake pieces, mode 0 shows the
                    // fish count, and modes 1 and 2 show the gift list; other modes leave
                    // RewardHolder as the prefab has it.
                    DialogMoreTurnBehaviour moreturn = AppManager.ShowDialog<DialogMoreTurnBehaviour>("prefabs/puzzle/dialog/DialogMoreTurn");
                    switch(GameModel.Instance.currentMode)
                    {
                        case 3:
                        var boardcake = (BoardBakingBehaviour)BoardBehaviours.Instance;
                        moreturn.loadMoreTurnCollectReward(boardcake.getCakeLeft(), boardcake);
                        break;
                        case 0:
                        moreturn.loadMoreTurnFeedReward(BoardBehaviours.Instance.getRemainReward());
                        break;
                        case 1:  
                        case 2:   
                        moreturn.loadMoreTurnGiftReward(BoardBehaviours.Instance.getRemainListReward());
                        break;
                    }    
                }, 
                () => {
                    DialogMoreTurnBehaviour moreturn = AppManager.ShowDialog<DialogMoreTurnBehaviour>("prefabs/puzzle/dialog/DialogMoreTurn");
                    switch(GameModel.Instance.currentMode)
                    {
                        case 3:
                        var boardcake = (BoardBakingBehaviour)BoardBehaviours.Instance;
                        moreturn.loadMoreTurnCollectReward(boardcake.getCakeLeft(), boardcake);
                        break;
                        case 0:
                        moreturn.loadMoreTurnFeedReward(BoardBehaviours.Instance.getRemainReward());
                        break;
                        case 1:  
                        case 2:   
                        moreturn.loadMoreTurnGiftReward(BoardBehaviours.Instance.getRemainListReward());
                        break;
                    }  
                },
                string.Empty, 2);
            
            // Removes the parent container rather than calling destroy(), so the replacement is
            // the dialog built in the alert callbacks.
            Destroy (transform.parent.gameObject);
        });
    }
}
