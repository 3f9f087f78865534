/*
 * Wraps the Facebook SDK in a shared instance. It covers initialization, read and publish logins,
 * profile data cached in PlayerPrefs, feed posts, photo uploads, invites, and the player's pending
 * app requests. Most operations are asynchronous and report back through the success, fail or
 * cancel callbacks they are given. Init must run before other SDK calls. Publishing calls first
 * pass through checkPublishPermission, which asks for publish_actions only when the current token
 * lacks it. CheckRequestMessage rebuilds MessagesData from the Graph API and drops duplicates, and
 * FBRequest rows later shrink it through RemoveRequestData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.MiniJSON;
using Facebook.Unity;
using GetSocialSdk.Core;

public class FBSocialProvider : ClassSingleton<FBSocialProvider>
{
    #region Constant
    const string TAG = "[FBSocialProvider] ";
    const string DEFAULT_LOGIN_PERMISSIONS = "email,public_profile,user_friends";
    #endregion

    /// <summary>
    /// Null until the first request fetch succeeds; each later fetch replaces it with a new list.
    /// </summary>
    public List<FBRequestData> MessagesData { get; private set; }
    /// <summary>
    /// Returns 0 while MessagesData is still null.
    /// </summary>
    public int MessageCount
    {
        get
        {
            if (MessagesData == null)
                return 0;
            return MessagesData.Count;
        }
    }

    /// <summary>
    /// Activates the app right away when the SDK is already initialized, otherwise after FB.Init
    /// completes.
    /// </summary>
    public void Init()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(OnInitComplete);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void OnInitComplete()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
    }

    public void CheckAndUpdateInfo()
    {
        // Refreshes profile data only for a logged-in user with no cached name; SocialController
        // is told once the name is stored.
        if (IsLoggedIn() && GetFBName() == string.Empty)
        {
            UpdateInfo(() => MonoSingleton<SocialController>.Instance.UpdateInfo());
        }
    }

    /// <summary>
    /// Logouts from Facebook
    /// </summary>
    public void Logout(Action success, Action fail)
    {
        FB.LogOut();
        // success is invoked synchronously, right after FB.LogOut.
        success();
    }

    /// <summary>
    /// Logins to FB with Read permissions
    /// </summary>
    /// <param name="success">Action triggered on sucessfull request</param>
    /// <param name="fail">Action triggered on failed request</param>
    /// <param name="cancel">Action triggered</param>
    public void LoginWithReadPermission(Action success, Action fail, Action cancel)
    {
        // success runs only after the user name has been fetched and cached; if that Graph call
        // returns an error, neither success nor fail runs.
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, delegate (ILoginResult result) {
            if (result.Error != null)
            {
                fail();
                return;
            }

            if (!FB.IsLoggedIn)
            {
                fail();
                return;
            }

            UpdateInfo(() =>
            {
                if (success != null)
                    success();
            });

        });
    }

    #region User profile info
    public void UpdateInfo(Action callback = null)
    {
        // Only the name request carries the callback; the avatar request starts alongside it and
        // finishes independently.
        UpdateUserName(callback);
        UpdateAvatarUrl(null);
    }

    public void UpdateUserName(Action onSuccess)
    {
        FB.API("me?fields=name", HttpMethod.GET, delegate (IGraphResult result) {
            if (result.Error != null)
            {
                return;
            }
            // Expects a top-level name field in the raw JSON and caches it under the FBName key.
            var dict = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as IDictionary;
            string name = dict["name"].ToString();

            PlayerPrefs.SetString("FBName", name);
            PlayerPrefs.Save();

            if (onSuccess != null)
            {
                onSuccess();
                onSuccess = null;
            }
        }
        );
    }

    public void UpdateAvatarUrl(Action<string> onSuccess)
    {
        FB.API("me?fields=picture.type(large)", HttpMethod.GET, delegate (IGraphResult result) {
            if (result.Error != null)
            {
                return;
            }
            var dict = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as IDictionary;
            // The URL sits under picture, then data, then url, and is cached under FBAvatarUrl.
            string avatarUrl = ((dict["picture"] as IDictionary)["data"] as IDictionary)["url"].ToString();

            PlayerPrefs.SetString("FBAvatarUrl", avatarUrl);
            PlayerPrefs.Save();

            if (onSuccess != null)
            {
                onSuccess(avatarUrl);
                onSuccess = null;
            }
        }
        );
    }
    #endregion


    #region Login
    public bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }
    #endregion

    #region Post
    public void UpdateStatus(string status, Action success, Action fail)
    {

        // The post is made only after publish permission is confirmed; a permission failure
        // discards its message and calls fail.
        checkPublishPermission(delegate () {
            Dictionary<string, string> formData = new Dictionary<string, string>();
            formData.Add("message", status);
            FB.API("/me/feed", HttpMethod.POST, delegate (IGraphResult postFeedResult) {
                if (postFeedResult.Error != null)
                {
                    fail();
                }
                else
                {
                    success();
                }
            }, formData);
        }, (string errorMessage) => {
            fail();
        });
    }

    public void UpdateStatusDialog(string link, Action success, Action fail)
    {
        // Building the Uri throws for a link that is not an absolute URI, before any dialog opens.
        Uri uri = new Uri(link);

        // Shares only the link: the text fields are empty and no picture is given.
        FB.FeedShare(
            toId: string.Empty,
            link: uri,
            linkName: string.Empty,
            linkCaption: string.Empty,
            linkDescription: string.Empty,
            picture: null,
            mediaSource: string.Empty,
            callback: delegate (IShareResult result) {
                if (result.Error != null)
                {
                    fail();
                }
                else
                {
                    success();
                }
            });
    }

    public void UpdateStory(string message, string name, string caption, string description, string link, string pictureUrl, Action success, Action fail, Action cancel)
    {
        checkPublishPermission(delegate () {

            // All six fields are sent as form data to /me/feed.
            Dictionary<string, string> formData = new Dictionary<string, string>();
            formData.Add("message", message);
            formData.Add("name", name);
            formData.Add("caption", caption);
            formData.Add("description", description);
            formData.Add("link", link);
            formData.Add("picture", pictureUrl);

            FB.API("/me/feed", HttpMethod.POST, delegate (IGraphResult postFeedResult) {
                if (postFeedResult.Error != null)
                {
                    fail();
                }
                else
                {
                    success();
                }
            }, formData);
        }, (string errorMessage) => {
            fail();
        });
    }

    public void UpdateStoryDialog(string name, string caption, string description, string link, string picture, Action success, Action fail, Action cancel)
    {
        Uri uri = new Uri(link);

        // Unlike UpdateStatusDialog, the name, caption, description and picture are passed
        // through, and picture must also be an absolute URI because it is wrapped in new Uri.
        FB.FeedShare(
               toId: string.Empty,
               link: uri,
               linkName: name,
               linkCaption: caption,
               linkDescription: description,
               picture: new Uri(picture),
               mediaSource: string.Empty,
               callback: delegate (IShareResult result) {
                   if (result.Error != null)
                   {
                       fail();
                   }
                   else
                   {
                       Dictionary<string, object> resultDict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                       object obj = 0;
                       // Any cancelled key in the result, whatever its value, goes to cancel
                       // instead of success.
                       if (resultDict.TryGetValue("cancelled", out obj))
                       {
                           cancel();
                       }
                       else
                       {
                           success();
                       }
                   }
               });
    }
    #endregion

    #region Upload
    public void UploadImage(byte[] texBytes, string fileName, string message, Action success, Action fail, Action cancel)
    {
        checkPublishPermission(delegate () {

            // The image is sent as multipart binary data under the image field with the given file
            // name, plus a message field.
            WWWForm formData = new WWWForm();
            formData.AddBinaryData("image", texBytes, fileName);
            formData.AddField("message", message);

            FB.API("/me/photos", HttpMethod.POST, delegate (IGraphResult result) {
                if (result.Error != null)
                {
                    fail();
                }
                else
                {
                    Dictionary<string, object> resultDict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                    object obj = 0;
                    // As in the story dialog, the presence of a cancelled key selects cancel.
                    if (resultDict.TryGetValue("cancelled", out obj))
                    {
                        cancel();
                    }
                    else
                    {
                        success();
                    }
                }
            }, formData);
        }, (string errorMessage) => {
            fail();
        });

    }
    #endregion

    public void Invite(string inviteMessage, string dialogTitle, Action<string, List<string>> success, Action fail, Action cancel)
    {
        // Opens the request dialog with no preset recipients; the result JSON is read with
        // JSONObject.
        FB.AppRequest(message: inviteMessage, to: null, filters: null, excludeIds: null, maxRecipients: null, data: string.Empty, title: dialogTitle, callback: delegate (IAppRequestResult result) {

            if (result.Error != null)
            {
                fail();
            }
            else
            {
                JSONObject resultValue = new JSONObject(result.RawResult);

                if (resultValue.HasField("cancelled"))
                {
                    // A cancelled field that is false falls through to the recipient check.
                    bool hasBeenCancelled = resultValue["cancelled"].b;

                    if (hasBeenCancelled)
                    {
                        cancel();
                        return;
                    }
                }

                // Success needs a to list: its entries become the ID list and the request field is
                // passed as the request ID. Without to, fail runs.
                if (resultValue.HasField("to"))
                {
                    List<JSONObject> toList = resultValue["to"].list;

                    List<string> ids = new List<string>();

                    foreach (var to in toList)
                    {
                        ids.Add(to.str);
                    }
                    success(resultValue["request"].str, ids);

                }
                else
                {
                    fail();
                }
            }

        });
    }
    /// <summary>
    /// This and GetFacebookID read the current access token, so they need a logged-in user.
    /// </summary>
    public string GetAccessToken()
    {
        return AccessToken.CurrentAccessToken.TokenString;
    }
    public string GetFacebookID()
    {
        return AccessToken.CurrentAccessToken.UserId;
    }

    /// <summary>
    /// Returns a value cached by UpdateAvatarUrl (and GetFBName one cached by UpdateUserName); each
    /// is empty until its call succeeds.
    /// </summary>
    public string GetAvatarUrl()
    {
        return PlayerPrefs.GetString("FBAvatarUrl", string.Empty);
    }
    public string GetFBName()
    {
        return PlayerPrefs.GetString("FBName", string.Empty);
    }

    private void checkPublishPermission(Action success, Action<string> fail)
    {
        // When the token already holds publish_actions, success runs synchronously without any
        // dialog.
        if (AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
        {
            success();
            return;
        }

        // fail receives the SDK error text, or a fixed message when the login leaves no session.
        FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, delegate (ILoginResult result) {
            if (result.Error != null)
            {
                fail(result.Error);
                return;
            }

            if (!FB.IsLoggedIn)
            {
                fail("User has not granter the permissions");
                return;
            }

            success();
        });
    }

    #region request message
    public void CheckRequestMessage()
    {
        // Does nothing when not logged in, so MessagesData keeps its previous value.
        if (IsLoggedIn())
        {
            string path = "/me/apprequests";
            FB.API(path, HttpMethod.GET, RequestMessageCallback);
        }
    }

    void RequestMessageCallback(IGraphResult result)
    {
        if (result.Error != null)
        {
            return;
        }

        DeserializeRequest(result);
        // The mail notice is refreshed with the count left after duplicates were dropped.
        MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowMailNotice(MessageCount);
    }

    void DeserializeRequest(IGraphResult result)
    {
        // Starts from an empty list each time, so the list reflects only this response.
        MessagesData = new List<FBRequestData>();

        object requestObj;
        if (result.ResultDictionary.TryGetValue("data", out requestObj))
        {
            List<object> rawRequest = (List<object>)requestObj;

            for (int i = 0; i < rawRequest.Count; i++)
            {
                FBRequestData requestData = new FBRequestData();

                Dictionary<string, object> rawMessage = rawRequest[i] as Dictionary<string, object>;

                // Each entry must contain id and a from object with its own id and name; the type
                // comes from the optional data field.
                requestData.RequestID = rawMessage["id"] as string;

                Dictionary<string, object> userDict = rawMessage["from"] as Dictionary<string, object>;

                requestData.FromUserID = userDict["id"] as string;
                requestData.FromUserName = userDict["name"] as string;

                Utilities.TryGetValue<string>(rawMessage, "data", out requestData.RequestType);

                // When RequestType comes back null or empty, it becomes ASKFOR.
                if (string.IsNullOrEmpty(requestData.RequestType))
                    requestData.RequestType = FBRequestType.ASKFOR.ToString();

                // Only the first request per sender and type is kept, in response order; later
                // ones are deleted on the server with no callback. For example, two SEND requests
                // from the same friend leave one row and delete the second.
                if (IsUniqueRequest(requestData))
                {
                    MessagesData.Add(requestData);
                }
                else
                {
                    string path = "/" + requestData.RequestID;
                    FB.API(path, HttpMethod.DELETE);

                }


            }
        }
    }

    /// <summary>
    /// Removal matches by reference, since FBRequestData does not override Equals.
    /// </summary>
    public void RemoveRequestData(FBRequestData data)
    {
        if (MessagesData != null)
        {
            MessagesData.Remove(data);
        }
    }

    /// <summary>
    /// A request counts as a duplicate when an accepted one shares both its sender and type, or has
    /// the same request ID.
    /// </summary>
    private bool IsUniqueRequest(FBRequestData mess)
    {
        for (int i = 0; i < MessagesData.Count; i++)
        {
            if ((mess.FromUserID == MessagesData[i].FromUserID && mess.RequestType == MessagesData[i].RequestType)
               || mess.RequestID == MessagesData[i].RequestID)
            {
                return false;
            }
        }
        return true;
    }
    #endregion
}
