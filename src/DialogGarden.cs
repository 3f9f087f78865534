/*
 * A reusable confirm dialog: Show stores optional ok and close callbacks, both null by default.
 * Each button starts the hide, plays the button sound at once, then, after hiding, destroys the
 * dialog and passes its stored callback to AppManager.SafeCall.
 */
using System;
using UnityEngine;

public class DialogGarden : Dialog
{
    private System.Action OkAction;
    private System.Action CloseAction;

    public void Show(System.Action ok = null, System.Action close = null)
    {
        OkAction = ok;
        CloseAction = close;
    }
    public override void OnTouchCloseButton()
    {
        hideWithAction(() =>
        {
            destroy();
            AppManager.SafeCall(CloseAction);
        });
        Singleton<SoundController>.Instance.playButtonSound();
    }
    public void OnTouchOkButton()
    {
        hideWithAction(() =>
        {
            destroy();
            AppManager.SafeCall(OkAction);
        });
        Singleton<SoundController>.Instance.playButtonSound();
    }

}
