/*
 * Shows the localized credits text when the dialog initializes; a tap anywhere or the back key
 * restores the simulation UI and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditBehaviour : Dialog {

    public Text credtiInfo;

    protected override void Init()
    {
        credtiInfo.text = Singleton<GameText>.Instance.creditInfo;
    }

    public void OnClikAnyWhere()
    {
        MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
        disable();

    }
    public override void OnTouchBackKey()
    {
        OnClikAnyWhere();
    }
}
