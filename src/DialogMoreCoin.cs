/*
 * Confirmation dialog with accept and close callbacks. It either confirms spending diamonds on a
 * pack or tells the player that ads are not available. Both Init variants show the dialog, fill
 * its texts and register it as AppManager's active dialog; disabling the dialog hands that role
 * back to ShopManager.
 */
using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class DialogMoreCoin : Dialog
{
    #region UI Data
    [Header("UI")]
    public Text UITitle;
    public Text UIDescription;
    public Text UIPrice;
    #endregion

    private Action AcceptAction;
    private Action CloseAction;

    public void Init(int DiamondCost, string packname, Action AcceptAction = null, Action CloseAction = null)
    {
        this.gameObject.SetActive(true);
        this.AcceptAction = AcceptAction;
        this.CloseAction = CloseAction;
        // The localized format string receives the pack name as {0} and the diamond cost as {1}.
        this.UIDescription.text = string.Format(Singleton<GameText>.Instance.BUY_CONFIRM_DESC_DIAMONDS, packname, DiamondCost);
        this.UITitle.text = Singleton<GameText>.Instance.TEXT_DIALOG_EXIT_TITLE;
        this.UIPrice.text = DiamondCost.ToString();

        AppManager.mCurrentActiveDialog = this;
    }

    public void InitNoAds(Action AcceptAction = null, Action CloseAction = null)
    {
        this.AcceptAction = AcceptAction;
        this.CloseAction = CloseAction;
        this.UIDescription.text = Singleton<GameText>.Instance.TEXT_ADS_NOT_AVAILABLE_DESC;
        this.UITitle.text = Singleton<GameText>.Instance.TEXT_ADS_NOT_AVAILABLE_TITLE;
        this.UIPrice.text = Singleton<GameText>.Instance.TEXT_DIALOG_OK;
        this.gameObject.SetActive(true);
        AppManager.mCurrentActiveDialog = this;
    }

    /// <summary>
    /// The callback runs at most once per Init because it is cleared after use; Accept does not run
    /// CloseAction.
    /// </summary>
    public void Accept()
    {
        if (this.AcceptAction != null)
        {
            this.AcceptAction();
            this.AcceptAction = null;
        }

        this.gameObject.SetActive(false);
    }

    public void Close()
    {
        if (this.CloseAction != null)
        {
            this.CloseAction();
            this.CloseAction = null;
        }

        this.gameObject.SetActive(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        AppManager.mCurrentActiveDialog = ShopManager.Instance;
    }

    /// <summary>
    /// The back key acts like the close button, so CloseAction runs.
    /// </summary>
    public override void OnTouchBackKey()
    {
        base.OnTouchBackKey();
        this.Close();
    }
}
