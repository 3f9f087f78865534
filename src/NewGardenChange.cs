/*
 * Shows a one-time "tap me" bubble that leads to the garden dialog. The bubble appears only while
 * the stored flag is "false" and garden 4 is unblocked. DoChange sets the flag, hides the bubble
 * and the UI, and opens DialogGarden, whose close callback shows the UI again.
 */
using UnityEngine;

public class NewGardenChange : MonoBehaviour {

    public Transform TalkChat;
    public TextMesh TapMeText;

    void OnEnable()
    {
        TapMeText.text = Singleton<GameText>.Instance.TAP_ME;
    }

    void Start()
    {
        if (PlayerPrefs.GetString("[NewGarden]IsTap", "false") == "false" && PlayerData.Current.gardens[4].isUnblock)
        {
            TalkChat.gameObject.SetActive(true);
        }
    }

	public void DoChange ()
	{
        Singleton<SoundController>.Instance.playButtonSound();
		SimulationInstanceBehaviour.Instance.hideUI(false);
        PlayerPrefs.SetString("[NewGarden]IsTap", "true");
        TalkChat.gameObject.SetActive(false);
        var dialog = AppManager.ShowDialog<DialogGarden>("prefabs/simulation/DialogGarden");
        dialog.Show(null, () =>
        {
            SimulationInstanceBehaviour.Instance.showUI();
        });
    }
}
