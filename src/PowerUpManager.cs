using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The puzzle scene's power-up buttons (cat paw, cat gallop, cat angel). Dialogs and the shop lock
/// them while open and call enableTouchPowerUp(-1) on closing to unlock them all.
/// </summary>
public class PowerUpManager : MonoSingleton<PowerUpManager>
{
	[SerializeField]
	private Button[] powerUpButtons;

	/// <summary>
	/// Makes every power-up button touchable except the one at exceptIndex; -1 enables them all.
	/// </summary>
	public void enableTouchPowerUp(int exceptIndex)
	{
		if (powerUpButtons == null)
			return;
		for (int i = 0; i < powerUpButtons.Length; i++)
		{
			if (powerUpButtons[i] != null)
				powerUpButtons[i].interactable = i != exceptIndex;
		}
	}
}
