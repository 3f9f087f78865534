/*
 * Offers the player two diamond purchases for inventory: five more capacity slots at a price that
 * grows with each earlier slot purchase, or an unlimited-storage flag at a fixed cost read from
 * GameModel. Init fills the panel texts and shows the current slot price. The OK and unlimited
 * handlers compare PlayerData.Current.diamond with the cost. If there are enough diamonds, a
 * success routine deducts them, saves and refreshes the simulation UI; if not, OnPurchaseFail
 * offers the diamond shop. Each path hides and destroys the dialog, then runs mEndAction if one is
 * set, and otherwise restores the simulation UI.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogStorageOffer : StaticDialog<DialogStorageOffer> {
    /// <summary>
    /// Capacity added per paid upgrade; passed to OnPurchaseSlotInventorySuccess as the capacity
    /// argument.
    /// </summary>
    public const int PURCHASE_SLOT_INVENTORY_NUMBER = 5;
    public Text price;
    protected override void Init() {
        base.Init();
        // Child indices follow the prefab layout: child 0 holds the slot offer's title,
        // description and the two button labels, and child 1 holds the unlimited-storage texts.
        Transform panel = transform.GetChild(0);
        Text txt = null;
        txt = AppManager.SafeGetChildComponent<Text>(panel, 1, 0);
        txt.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(txt, Singleton<GameText>.Instance.TEXT_PREFAB_STORAGE_OFFER_TITLE);
        txt = AppManager.SafeGetChildComponent<Text>(panel, 2);
        txt.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(txt, Singleton<GameText>.Instance.TEXT_PREFAB_STORAGE_OFFER_DESC);
        txt = AppManager.SafeGetChildComponent<Text>(panel, 4, 0);
        txt.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(txt, Singleton<GameText>.Instance.TEXT_DIALOG_NOT_NOW);
        txt = AppManager.SafeGetChildComponent<Text>(panel, 5, 0);
        txt.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(txt, Singleton<GameText>.Instance.TEXT_DIALOG_OK);
        Transform inkeeperPanel = transform.GetChild(1);
        txt = AppManager.SafeGetChildComponent<Text>(inkeeperPanel, 1);
        txt.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(txt, Singleton<GameText>.Instance.TEXT_PREFAB_STORAGE_OFFER_UNLIMIT_TITLE);
        txt = AppManager.SafeGetChildComponent<Text>(inkeeperPanel, 2);
        txt.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(txt, Singleton<GameText>.Instance.TEXT_PREFAB_STORAGE_OFFER_UNLIMIT_DESC);
        // The price is computed once at Init, so it reflects the upgrade count when the dialog
        // opened.
        price.text = DiamondCostToBuy5Slot.ToString();
    }

    public void endStorageOffer() {
        hideWithAction(() => {
            destroy();
            if (mEndAction != null) {
                mEndAction();
            }
            else {
                MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
            }

            // Clears the shared static instance only after the dialog has been destroyed and the
            // follow-up action has run.
            StaticDialog<DialogStorageOffer>.Instance = null;
        });
    }

    public override void OnTouchCloseButton() {
        Singleton<SoundController>.Instance.playButtonSound();
        endStorageOffer();
    }

    public void OnTouchNotNow() {
        Singleton<SoundController>.Instance.playButtonSound();
        endStorageOffer();
    }

    /// <summary>
    /// Base 20 plus 10 per earlier upgrade: 0 upgrades gives 20, 1 gives 30, and 3 gives 50. The
    /// zero branch returns the same value the formula would.
    /// </summary>
    private int DiamondCostToBuy5Slot {
        get {
            if (PlayerData.Current.numOfUpgradeStorage == 0) {
                return 20;
            }

            return PlayerData.Current.numOfUpgradeStorage * 10 + 20;
        }
    }

    public void OnTouchOk() {
        Singleton<SoundController>.Instance.playButtonSound();
        int diamondNeedTobuy = DiamondCostToBuy5Slot;
        // Holding exactly the cost is enough to buy.
        if (PlayerData.Current.diamond >= diamondNeedTobuy) {
            OnPurchaseSlotInventorySuccess(diamondNeedTobuy, PURCHASE_SLOT_INVENTORY_NUMBER);
        }
        else {
            OnPurchaseFail();
        }
    }

    public void OnTouchUnlimit() {
        Singleton<SoundController>.Instance.playButtonSound();
        int diamondNeedTobuy = GameModel.Instance.PURCHASE_UNLIMITED_STORAGE_DIAMOND_COST;
        if (PlayerData.Current.diamond >= diamondNeedTobuy) {
            OnPurchaseUnlimitedSuccess(diamondNeedTobuy);
        }
        else {
            OnPurchaseFail();
        }
    }

    private void OnPurchaseSlotInventorySuccess(int diamondCost, int capacity) {
        Singleton<AnalyticManager>.Instance.SetDiamondUseEvent(diamondCost, "EXTEND_INVENTORY", "NONE", "NONE");
        // Diamonds, capacity and upgrade count all change before the save, so the next
        // DiamondCostToBuy5Slot is 10 higher.
        PlayerData.Current.diamond -= diamondCost;
        PlayerData.Current.capacity += capacity;
        PlayerData.Current.numOfUpgradeStorage++;
        PlayerData.Save();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.updateDiamond(true);
        PanelItemBehaviour.Instance.updateMaxNum();
        hideWithAction(() => {
            destroy();
            if (mEndAction != null) {
                mEndAction();
            }
            else {
                var currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
                // Without an end action, the simulation UI is restored only in the two simulation
                // scenes.
                if (currentScene.name == "State_Simulation" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "State_Simulation_Sky") {
                    MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
                }
            }
        });
    }

    private void OnPurchaseFail() {
        hideWithAction(() => {
            // mEndAction is read before destroy() so the yes/no callbacks below use that value
            // afterwards.
            Action ac = mEndAction;
            destroy();
            AppManager.ShowYesNo(
            Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE,
            Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_DESC,
            delegate {
                // Yes opens the diamond shop and hands it the saved action as its end action, then
                // tags the purchase source.
                AppManager.ShowDialog("prefabs/simulation/DialogDiamondShop", null, ac);
                IAPController.source = "EXTEND_GARDEN";
            },
            delegate {
                // The No answer and the third callback share the same fallback: run the saved
                // action, or else show the simulation UI.
                OnAnswerNoWhenAskedToOpenDiamondShop(ac);
            },
            delegate {
                OnAnswerNoWhenAskedToOpenDiamondShop(ac);
            },
            Singleton<GameText>.Instance.TEXT_DIALOG_YES,
            Singleton<GameText>.Instance.TEXT_DIALOG_NOT_NOW,
            0,
            "overlay");
        });
    }

    private void OnPurchaseUnlimitedSuccess(int diamondCost) {
        Singleton<AnalyticManager>.Instance.SetDiamondUseEvent(diamondCost, "UNLIMITED_INVENTORY", "NONE", "NONE");
        PlayerData.Current.diamond -= diamondCost;
        PlayerData.Current.HavePurchasedUnlimitStorage = true;
        PlayerData.Save();
        var currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        // Item counter and diamond display are refreshed only in simulation scenes;
        // endStorageOffer then closes the dialog.
        if (currentScene.name == "State_Simulation" || currentScene.name == "State_Simulation_Sky") {
            PanelItemBehaviour.Instance.updateCurrentNumOfItemText();
            MonoSingleton<SimulationInstanceBehaviour>.Instance.updateDiamond(true);
        }

        endStorageOffer();
    }

    private void OnAnswerNoWhenAskedToOpenDiamondShop(Action ac) {
        if (ac != null) {
            ac();
        }
        else {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
        }
    }
}
