using UnityEngine;

/// <summary>
/// The dirt shown over a cat due for a haircut (Cut, from level 5 every HOURS_OF_GROOMING) or a
/// bath (Soap, BathRoomService). A tap on the cat opens the option panel; its button sends the
/// cat to the groomer (MeowShowerState). The type's value is what PlayerData.MewoInDirty keeps.
/// </summary>
public class DirtyCat : MonoBehaviour
{
	public enum Type
	{
		Soap,
		Cut
	}

	public GameObject cutObject;
	public GameObject soapObject;
	public GameObject optionPanel;

	private MeowBehaviour meow;

	public void Init(int type, MeowBehaviour meow)
	{
		this.meow = meow;
		cutObject.SetActive(type == (int)Type.Cut);
		soapObject.SetActive(type == (int)Type.Soap);
		optionPanel.SetActive(false);
	}

	public void ShowOptionPanel()
	{
		optionPanel.SetActive(true);
	}

	public void OnTouchWash()
	{
		Singleton<SoundController>.Instance.playButtonSound();
		optionPanel.SetActive(false);
		if (meow == null || meow.IsShowing)
		{
			return;
		}

		meow.IsShowing = true;
		meow.GetStateMachine().ChangeState<MeowShowerState>();
	}
}
