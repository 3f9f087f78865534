/*
 * Shows one row in the requests dialog for an incoming Facebook app request. Init shows the
 * sender's name, loads their avatar through the Graph API, and picks the message and button texts
 * by request type. Pressing the button either answers an ASKFOR or INVITE with a SEND request back
 * to the sender, or goes straight to deleting a received request. Each path ends in
 * DeleteRequestCallback, which grants fish for SEND requests and then removes the row from
 * FBSocialProvider's list, the dialog's list and the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System.Collections.Generic;

public class FBRequest : MonoBehaviour
{
    public Image Avatar;
    public Text Name;
    public Text Message;

    public Text BtnText;

    public FBRequestData Data { get; private set; }
    DialogFBRequestsBehaviour _dialogBehaviour;

    public void Init(FBRequestData data, DialogFBRequestsBehaviour dialog)
    {
        if (data == null)
        {
            return;
        }
        _dialogBehaviour = dialog;
        Data = data;
        Name.text = Data.FromUserName;

        GetUserPicture(Data.FromUserID);

        // ASKFOR and INVITE are requests to give fish; any other type, including SEND, is fish to
        // claim.
        if (Data.RequestType == FBRequestType.ASKFOR.ToString() ||
            Data.RequestType == FBRequestType.INVITE.ToString())
        {//Application Request
            Message.text = Singleton<GameText>.Instance.TEXT_MESSAGE_ASK_FISH;
            BtnText.text = Singleton<GameText>.Instance.TEXT_BUTTON_SEND;
        }
        else
        {// Send Request
            Message.text = Singleton<GameText>.Instance.TEXT_MESSAGE_SEND_FISH;
            BtnText.text = Singleton<GameText>.Instance.TEXT_PREFAB_DAILY_REWARD_CLAIM;
        }
    }

    void GetUserPicture(string id)
    {
        FB.API(GetPictureQuery(id, 128, 128), HttpMethod.GET, GetPictureCallback);
    }

    void GetPictureCallback(IGraphResult result)
    {
        if (result.Error != null)
        {
            return;
        }

        if (result.Texture == null)
        {
            return;
        }
        Avatar.sprite = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());
    }

    /// <summary>
    /// Builds a Graph picture path: id 42 with width and height 128 gives
    /// /42/picture?g&amp;width=128&amp;height=128, and with no options it stays /42/picture.
    /// </summary>
    string GetPictureQuery(
          string facebookID,
          int? width = null,
          int? height = null,
          string type = null,
          bool onlyURL = false)
    {
        string query = string.Format("/{0}/picture", facebookID);

        string param = width != null ? "&width=" + width.ToString() : string.Empty;
        param += height != null ? "&height=" + height.ToString() : string.Empty;
        param += type != null ? "&type=" + type : string.Empty;
        param += onlyURL ? "&redirect=false" : string.Empty;

        if (param != string.Empty)
        {
            query = query + "?g" + param;
        }

        return query;
    }

    public void OnTouchSendButton()
    {
        if (Data.RequestType == FBRequestType.ASKFOR.ToString() || Data.RequestType == FBRequestType.INVITE.ToString())
        {
            // Send Request
            string data = FBRequestType.SEND.ToString();
            string message = Singleton<GameText>.Instance.TEXT_MESSAGE_SEND_FISH;


            List<string> sendTo = new List<string>();
            sendTo.Add(Data.FromUserID);
            // The reply carries SEND as its data, which DeserializeRequest stores as RequestType
            // on the receiver's side.
            FB.AppRequest(
                  message: message,
                  to: sendTo,
                  data: data,
                  title: null,
                  callback: SendRequestCallback);
        }
        else
        {
            // Delete Request
            string path = "/" + Data.RequestID;
            // A received SEND is deleted first, and its fish are granted only after the delete
            // succeeds.
            FB.API(path, HttpMethod.DELETE, DeleteRequestCallback);
        }
    }

    void SendRequestCallback(IAppRequestResult result)
    {
        // On error or cancel, the original request is kept and the row stays.
        if (result.Error != null || result.Cancelled)
        {
            return;
        }

        // The answered request is deleted after the reply goes out, and the send is logged with a
        // label such as LEVEL_5.
        string path = "/" + Data.RequestID;
        FB.API(path, HttpMethod.DELETE, DeleteRequestCallback);
        Singleton<AnalyticManager>.Instance.SetSendFishEvent(string.Concat("LEVEL_", PlayerData.Current.Level));
    }

    void DeleteRequestCallback(IGraphResult result)
    {
        if (result.Error != null)
        {
            return;
        }

        // Fish are granted before the row is torn down, while the button whose position places the
        // effect still exists.
        ClaimFish();
        DeleteRequestMessage();
    }

    void DeleteRequestMessage()
    {
        // The provider list is updated before the notice, so MessageCount already excludes this
        // request.
        ClassSingleton<FBSocialProvider>.Instance.RemoveRequestData(Data);
        MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowMailNotice(ClassSingleton<FBSocialProvider>.Instance.MessageCount);
        _dialogBehaviour.Requests.Remove(this);
        Destroy(gameObject);
    }

    void ClaimFish()
    {
        if (Data.RequestType == FBRequestType.SEND.ToString())
        {
            // Each claimed SEND request is worth 30 fish.
            PlayerData.Current.fish += 30;
            MonoSingleton<SimulationInstanceBehaviour>.Instance.foodBowl.UpdateFoodNumber(PlayerData.Current.fish);
            _dialogBehaviour.CreateClaimFishEffect(BtnText.transform.parent.transform.position);
            Singleton<AnalyticManager>.Instance.SetClaimFishEvent(string.Concat("LEVEL_", PlayerData.Current.Level));
        }
    }
}
