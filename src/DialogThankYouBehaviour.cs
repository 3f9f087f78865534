/*
 * Shows a thank-you message with an OK button. OK and the back key both hide and destroy the
 * dialog, then run mEndAction if it is set; otherwise the simulation UI is shown again, but only
 * in the two simulation scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogThankYouBehaviour : Dialog {
    protected override void Init() {
        base.Init();
        // Index paths follow the prefab hierarchy; the OK label is a TextMesh rather than a UI
        // Text, hence SafeSetTextMesh.
        Text txt = AppManager.SafeGetChildComponent<Text>(transform, 0, 0, 0);
        AppManager.SafeSetText(txt, Singleton<GameText>.Instance.TEXT_PREFAB_THANK_YOU_DESC);
        TextMesh txtMesh = AppManager.SafeGetChildComponent<TextMesh>(transform, 1, 2, 0);
        AppManager.SafeSetTextMesh(txtMesh, Singleton<GameText>.Instance.TEXT_DIALOG_OKAY);
    }

    public void OnTouchOkButton() {
        Singleton<SoundController>.Instance.playButtonSound();
        hideWithAction(() => {
            destroy();
            if (mEndAction != null) {
                mEndAction();
            }
            else {
                Scene currentScene = SceneManager.GetActiveScene();
                if (currentScene.name == "State_Simulation" || SceneManager.GetActiveScene().name == "State_Simulation_Sky") {
                    MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
                }
            }
        });
    }

    public override void OnTouchBackKey() {
        OnTouchOkButton();
    }
}
