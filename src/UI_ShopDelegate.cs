/*
 * Button handlers for the shop HUD: each shop button dims the screen and disables the HUD buttons,
 * then opens a dialog whose close callback undoes both.
 */
using UnityEngine;

public class UI_ShopDelegate : MonoBehaviour
{
    public void OnTouchCoinShopButton()
    {
        ShopInstanceBehaviour.Instance.blackEffect.turnOn();
        ShopInstanceBehaviour.Instance.diableHUD();
         var i = AppManager.ShowDialog<DialogCoinShopBehaviour>("prefabs/simulation/DialogCoinShop", action: () =>
		{
                ShopInstanceBehaviour.Instance.blackEffect.turnOff();
                ShopInstanceBehaviour.Instance.enableHUD();
		});
        i.source = "DIRECT";
    }

    public void OnTouchDiamondShopButton()
    {
        ShopInstanceBehaviour.Instance.blackEffect.turnOn();
        ShopInstanceBehaviour.Instance.diableHUD();
      AppManager.ShowDialog("prefabs/simulation/DialogDiamondShop", action: () =>
		{
                ShopInstanceBehaviour.Instance.blackEffect.turnOff();
                ShopInstanceBehaviour.Instance.enableHUD();
		});
        // For the diamond dialog the source is set on IAPController rather than on the dialog.
        IAPController.source = "DIRECT";
    }

    public void OnTouchCloseShop()
    {
        // Leaves through the loading state into the simulation state with a fade to black, and
        // pauses the shop music.
        AppManager.Instance.ChangeStateWithFadeBlack("State_Loading", "State_Simulation");
        SoundController.Instance.playButtonSound();
        SoundController.Instance.pauseBackgroundMusic();
    }
}
