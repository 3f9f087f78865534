/*
 * Shows the Halloween pack offer with its localized store price and texts. Init also publishes the
 * dialog through the static Instance. AddBonusItem gives three fixed bonus clothing items back to
 * the item panel, marks each for a notice, then hides the dialog. Closing destroys the dialog
 * after the hide and restores the simulation UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DialogHalloweenPackBehaviour : Dialog
{
    public Text Title;
    public Text StickerText;
    public Text BonusText;
    public Text BuyText;

    /// <summary>
    /// Pairs a clothing ID with its slot type; both are passed to the item panel and to the notice
    /// list.
    /// </summary>
    private struct BonusItem
    {
        public string ID;
        public string Type;

        public BonusItem(string id, string type)
        {
            ID = id;
            Type = type;
        }
    }

    private List<BonusItem> _bonusItems;

    public static DialogHalloweenPackBehaviour Instance;

    protected override void Init()
    {
        base.Init();
        // The price is taken by casting the SHOP_ITEM value to an index into localizedPrice.
        BuyText.text = MonoSingleton<IAPController>.Instance.localizedPrice[(int)SHOP_ITEM.HalloweenPack];
        
        _bonusItems = new List<BonusItem>();
        _bonusItems.Add(new BonusItem("witch", "Head"));
        _bonusItems.Add(new BonusItem("witch", "Wings"));
        _bonusItems.Add(new BonusItem("pumpkinhead", "Face"));
        // Each Init overwrites this, so it refers to the most recently initialized dialog.
        Instance = this;        
        ReloadLanguage();
    }

    public void AddBonusItem()
    {
        // Before Init has run the list is null, and the call does nothing, not even Hide.
        if (_bonusItems == null)
            return;

        for (int i = 0; i < _bonusItems.Count; i++)
        {
            // Each item is sent as type then ID, with false as the third argument.
            PanelItemBehaviour.Instance.returnClothToPanel(_bonusItems[i].Type, _bonusItems[i].ID, false);
            BonusItem bonusItem = _bonusItems[i];
            GameModel.addListClothNotice(bonusItem.Type, _bonusItems[i].ID);
        }
        Hide();
    }

    public void OnBtnBuyClick()
    {
    }

    public override void OnTouchCloseButton()
    {
        hideWithAction(() =>
        {
            destroy();
            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
        });
        Singleton<SoundController>.Instance.playButtonSound();
    }

    private void ReloadLanguage()
    {
        Title.text = Singleton<GameText>.Instance.TEXT_IAP_HALLOWEEN_PACK_2;
        // Formats 20 into the localized template, then the next line replaces the word iMessage
        // with Halloween in the result.
        StickerText.text = string.Format(Singleton<GameText>.Instance.TEXT_IAP_HALLOWEEN_PACK_1, 20);
        StickerText.text = StickerText.text.Replace("iMessage", "Halloween");
        BonusText.text = Singleton<GameText>.Instance.TEXT_IAP_HALLOWEEN_PACK_3;
    }
}
