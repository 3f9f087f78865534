/*
 * Posts an OnCollect event carrying MessageSend when its collider is pressed, if
 * IsSendMissionMessage is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemTouch : MonoBehaviour {
    
    [Header("Mouse Touch")]
    public bool IsSendMissionMessage = true;
    public string MessageSend = "11.0";

    protected void OnMouseDown()
    {
        if (IsSendMissionMessage)
        {
            EventDispatcher.Instance.PostEvent(EventID.OnCollect, MessageSend);
        }
    }

}
