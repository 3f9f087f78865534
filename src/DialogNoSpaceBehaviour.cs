/*
 * Shown when there is no space for a new reward. It offers to remove an old item through the
 * donate box, drop the current reward, or open a storage upgrade offer. The mEndAction from the
 * Dialog base is handed on to the donate box and the storage offer, and on close it replaces
 * restoring the simulation UI. Show is meant to run after opening; it records the position and
 * hides the remove-current button unless requested.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogNoSpaceBehaviour : Dialog 
{
    /// <summary>
    /// Assigned only in Show and written back in OnTouchUpgradeInventory, so Show must have run
    /// before that button is pressed.
    /// </summary>
    Vector3 OriginalPosition;
    
    protected override void Init()
    {
        base.Init();
        
        Text text = AppManager.SafeGetChildComponent<Text>(transform, 0, 1, 0);
        text.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, GameText.Instance.TEXT_PREFAB_NO_SPACE_TITLE);

        text = AppManager.SafeGetChildComponent<Text>(transform, 1);
        text.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, GameText.Instance.TEXT_PREFAB_NO_SPACE_DESC);

        text = AppManager.SafeGetChildComponent<Text>(transform, 2, 0);
        text.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, GameText.Instance.TEXT_PREFAB_NO_SPACE_REMOVE_OLD);

        text = AppManager.SafeGetChildComponent<Text>(transform, 3, 0);
        text.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, GameText.Instance.TEXT_PREFAB_NO_SPACE_REMOVE_CURRENT);

        text = AppManager.SafeGetChildComponent<Text>(transform, 4, 0);
        text.font = FontManager.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(text, GameText.Instance.TEXT_PREFAB_NO_SPACE_UPGRADE_INVENTORY);
    }

	
	public override void OnTouchCloseButton()
    {
        SoundController.Instance.playButtonSound();
        hideWithAction(() =>
        {
            destroy();
            
            // When a caller supplied mEndAction, it runs instead of showUI and is responsible for
            // restoring the UI if needed.
            if( mEndAction != null){
                mEndAction();
            }else{
                SimulationInstanceBehaviour.Instance.showUI();
            }
           
        });
	}

    public void OnTouchRemoveOld()
    {
        SoundController.Instance.playButtonSound();
        hideWithAction(()=>{
            destroy();
            SimulationInstanceBehaviour.Instance.ShowDonateBox(mEndAction);
        });
    }

    public void OnTouchRemoveCurrent()
    {
        SoundController.Instance.playButtonSound();

        hideWithAction(()=>{
            destroy();
            // Does nothing when no UnboxReward instance exists; otherwise it removes the reward,
            // resets stored prefs, re-enables the unbox view, then checks for remaining gifts, in
            // that order.
            if (UnboxReward.Instance != null) 
            {
                UnboxReward.Instance.RemoveCurrentReward();
                
                UnboxReward.Instance.ResetPlayerPrefsAfterReceiveReward();
                UnboxReward.Instance.enable();
                UnboxReward.Instance.checkRemainGifts();
            }
        });
    }

    public void OnTouchUpgradeInventory()
	{
		SoundController.Instance.playButtonSound();
		// Unlike the other buttons this destroys at once without a hide, restores the recorded
		// position, and opens the storage offer with mEndAction.
		destroy ();
        transform.position = OriginalPosition;
		AppManager.ShowDialog ("prefabs/simulation/DialogStorageOffer", null, mEndAction);
	}
    
    public void Show(bool isShowRemoveCurrent = false)
    {
        OriginalPosition = this.transform.position;
        if (!isShowRemoveCurrent)
        {
            // Child 3 is the remove-current button, the same child whose label Init sets to the
            // remove-current text.
            Transform child = transform.GetChild(3);
            if (child != null) child.gameObject.SetActive(false);
        }
    }
}
