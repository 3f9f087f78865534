/*
 * Shows the player's fish count on a TextMesh while enabled, refreshing it every half second after
 * a 1.1-second delay.
 */
using UnityEngine;

public class FishBowlSimulation : MonoBehaviour {
	
	public TextMesh Text;
	
	private void OnEnable()
	{
		Text.text = PlayerData.Current.fish.ToString();
		InvokeRepeating("UpdateValue", 1.1f, 0.5f);
    }
	
	private void UpdateValue()
	{
		Text.text = PlayerData.Current.fish.ToString();
	}

    private void OnDisable()
    {
        CancelInvoke();
    }
}
