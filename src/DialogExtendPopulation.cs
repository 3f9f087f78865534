/*
 * Offers to raise the current garden's capacity by one for diamonds. Init sets the font and
 * localized text on three Text elements found by child index. A buy with enough diamonds logs an
 * analytics event tagged with a garden-specific item ID, deducts the diamonds and refreshes their
 * display. After the hide finishes, it raises capacity and restores the simulation UI. Without
 * enough diamonds, the dialog hides and asks yes or no: yes opens the diamond shop, whose callback
 * reopens this dialog, and the other two callbacks reopen it directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogExtendPopulation : Dialog
{
    /// <summary>
    /// Diamond cost of one capacity step: the same value gates the purchase, is sent to analytics
    /// and is subtracted.
    /// </summary>
    private const int PRICE = 80; 
    protected override void Init()
    {
		base.Init ();

        // The indices 1 then 0 pick the title's Text; indices 2 and 4,0 below pick the description
        // and the later-button label.
        UnityEngine.UI.Text title =AppManager.SafeGetChildComponent<UnityEngine.UI.Text>(transform, 1, 0);
        title.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(title, Singleton<GameText>.Instance.TEXT_PREFAB_EXTEND_POPULATION_TITLE);

        UnityEngine.UI.Text content = AppManager.SafeGetChildComponent<UnityEngine.UI.Text>(transform, 2);
        content.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(content, Singleton<GameText>.Instance.TEXT_PREFAB_EXTEND_POPULATION_DESC);

        UnityEngine.UI.Text btn = AppManager.SafeGetChildComponent<UnityEngine.UI.Text>(transform, 4, 0);
        btn.font = Singleton<FontManager>.Instance.GetFont(FontType.ChaleOne);
        AppManager.SafeSetText(btn, Singleton<GameText>.Instance.TEXT_PREFAB_EXTEND_POPULATION_LATER);
    }

    public void OnLaterButtonClick()
    {
		// destroy runs inside the hide callback, so the dialog finishes its hide before it is
		// removed.
		hideWithAction (() => {
			destroy();
			
			// We call end action if have so we not bother to show ui again
			if(mEndAction != null)
			{
				mEndAction();
				mEndAction = null; // actions were called just destroy it
			}
			else
			{
				// With no pending end action, control returns to the simulation screen.
				MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
				MonoSingleton<SimulationInstanceBehaviour>.Instance.hideBotUI(false,true);
			}
		});
		
       
    }

    public void OnBuyButtonClick()
    {
        // The comparison is >=, so a balance of exactly 80 is enough and leaves 0.
        if (PlayerData.Current.diamond >= PRICE)
        {
            // Any garden ID that no case matches keeps "NONE", and that value is still sent to
            // analytics.
            string itemID = "NONE"; 

            string gardenID = MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.mInfo.mID;
            switch (gardenID)
            {
                case "GardenFall":
                    itemID = DECOR_THEME.RED_LEAVES.ToString();
                    break;
                case "GardenWinter":
                    // Unlike the other cases, the winter garden uses a literal string instead of a
                    // DECOR_THEME name.
                    itemID = "FROZEN BAMBOO";
                    break;
                case "GardenGalaxy":
                    itemID = DECOR_THEME.GALAXY.ToString();
                    break;
                case "GardenCandy":
                    itemID = DECOR_THEME.CANDY.ToString();
                    break;
            }

            // The event is logged before the deduction, with the fixed price as the amount spent.
            Singleton<AnalyticManager>.Instance.SetDiamondUseEvent(PRICE, PurchaseSource.EXTEND_GARDEN.ToString(), itemID, PurchaseItemType.NONE.ToString());

            // Diamonds leave the balance at click time, but capacity only grows later, in the hide
            // callback.
            PlayerData.Current.diamond -= PRICE;
            MonoSingleton<SimulationInstanceBehaviour>.Instance.updateDiamond(true);

            hideWithAction(() => 
            {
                destroy();


                OnBuySuccess();

                MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
                MonoSingleton<SimulationInstanceBehaviour>.Instance.hideBotUI(false, true);
            });
        }
        else
        {
            // Not-enough-diamonds path: the dialog is destroyed first, then the yes/no prompt is
            // shown in its place.
            hideWithAction (() => {
				destroy ();
				AppManager.ShowYesNoSmall (Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE, 
				                           Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_DESC, 
				                           () => {
					// The second argument runs when the shop calls it back; it reopens this dialog
					// and hides the simulation UI.
					MonoSingleton<SimulationInstanceBehaviour>.Instance.OpenShop (OpenShopTo.Diamond, () => {
						AppManager.ShowDialog<DialogExtendPopulation> ("prefabs/simulation/DialogExtendPopulation");
						MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI (false, true);
						
					}, null);
					
					// Set after OpenShop is called, so shop purchases are tagged with the
					// extend-garden source.
					IAPController.source = PurchaseSource.EXTEND_GARDEN.ToString ();
					
				}, () => {
					
					AppManager.ShowDialog<DialogExtendPopulation> ("prefabs/simulation/DialogExtendPopulation");

				}, () => {

					AppManager.ShowDialog<DialogExtendPopulation> ("prefabs/simulation/DialogExtendPopulation");

				}, string.Empty, string.Empty);
			});
        }
    }

    private void OnBuySuccess()
    {
        // Each successful purchase adds exactly one to the current garden's Capacity.
        MonoSingleton<SimulationInstanceBehaviour>.Instance.currentGarden.Capacity += 1;
    }

}
