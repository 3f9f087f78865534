/*
 * Shows a captured picture in a dialog that fades in and lets the player type text, then throw the
 * picture away, share it to Facebook, Twitter or Instagram, or post it through the GetSocial SDK.
 * Show installs the given texture as the picture's sprite and enables the dialog, and OnEnable
 * registers it as AppManager's active dialog and starts a fade that keeps the buttons locked until
 * the alpha reaches 1. Each share handler checks that the target app is installed. takeScreenShot
 * then captures the album area into mShareTexture, can save it to mPathTexture, and runs the share
 * callback. SetPicture has to run before the other methods, since they all use Picture and only
 * SetPicture assigns it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class AlbumBehaviour : Dialog
{
    public InputField inputField;
    public Image inputFieldImage;
    public Text inputHolder;
    public Text inputText;

    public Transform PictureHold;
    public Button ThrowButton;
    public Button FBButton;
    public Button TWButton;
    public Button YeahButton;
    public Image pictureImage;
    /// <summary>
    /// Assigned only by SetPicture; the show, hide, enable and fade code all read it, so it stays
    /// null until that call.
    /// </summary>
    private Image Picture;
    public Transform Original;
    public Transform Right;
    public Transform Top;

    /// <summary>
    /// Texture handed in by Show; the dialog owns it and destroys it when a new one arrives or when
    /// the album is closed or thrown away.
    /// </summary>
    private Texture2D mCurrentTexture;
    /// <summary>
    /// Screenshot of the album area taken by takeScreenShot; it is destroyed and replaced on each
    /// capture, and the GetSocial post reads it directly.
    /// </summary>
    private Texture2D mShareTexture;
    /// <summary>
    /// Path built by getSharePath for the latest capture; the Facebook, Twitter and Instagram share
    /// calls read it.
    /// </summary>
    private string mPathTexture;
    /// <summary>
    /// When false, OnEnable skips the fade and unlocks the buttons at once; the login path in
    /// OnTouchYeahButton sets it false before enable and sets it back when its own fade ends.
    /// </summary>
    private bool IsShowAppearPicture = true;

    /// <summary>
    /// Tint of Picture; only its alpha changes, 0 when hidden and rising to 1 during the fade.
    /// </summary>
    private Color mTextureColor = Color.white;
    private Color transparentColor = new Color(1, 1, 1, 0);
    /// <summary>
    /// Makes takeScreenShot ignore a second request while a capture is still pending; the capture
    /// callback clears it.
    /// </summary>
    private bool IsTakingScreenShot = false;

    protected override void Init()
    {
        base.Init();
    }

    public override void hideWithAction(Action action)
    {
        base.hideWithAction(action);
        // Resetting alpha here means the next show starts from transparent, ready for the fade.
        mTextureColor.a = 0;
        Picture.color = mTextureColor;
    }

    public override void disable()
    {
        // Hides the picture before the base disable, then deactivates the picture's parent object,
        // which enable reactivates.
        mTextureColor.a = 0;
        Picture.color = mTextureColor;
        base.disable();
        Picture.transform.parent.gameObject.SetActive(false);
    }

    public override void enable()
    {
        base.enable();
        Picture.transform.parent.gameObject.SetActive(true);
    }

    protected void OnDisable()
    {
        // Clears the active-dialog slot only if it still points here, so a dialog that has since
        // taken the slot stays registered.
        if (AppManager.mCurrentActiveDialog == this)
        {
            AppManager.mCurrentActiveDialog = null;
        }
    }

    protected override void OnEnable()
    {
        // Every enable re-registers the dialog, then either fades the picture in or unlocks the
        // buttons, and refreshes the save button and placeholder labels from GameText.
        AppManager.mCurrentActiveDialog = this;
        if (IsShowAppearPicture)
        {
            StartCoroutine(WaitForAppearAnimation());
        }
        else
        {
            enableAllButton();
        }
        if(!PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
        {
            Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
        }
        Text text = YeahButton.transform.GetChild(0).GetComponent<Text>();
        text.text = Singleton<GameText>.Instance.TEXT_PREFAB_ALBUM_SAVE;

        Text placeholdertext = inputField.placeholder.GetComponent<Text>();
        placeholdertext.text = Singleton<GameText>.Instance.TEXT_PREFAB_ALBUM_SAY_SOMETHING;
    }

    public override void OnTouchBackKey()
    {
        // The base handler runs first. If Escape is down, held or released this frame, the method
        // returns without closing; otherwise CloseAlbum frees both textures and disables the
        // dialog.
        base.OnTouchBackKey();
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKey(KeyCode.Escape))
        {
            return;
        }
        CloseAlbum();
    }

    /// <summary>
    /// Width and height set the sprite rect from the texture's origin, so they must fit inside the
    /// texture or Sprite.Create rejects the rect.
    /// </summary>
    public void Show(Texture2D texture, float width, float height, float multiplyResolution = 1)
    {
        // Another active dialog gets its back-key handler first, before this dialog takes the
        // active slot.
        if (AppManager.mCurrentActiveDialog != null && AppManager.mCurrentActiveDialog != this)
        {
            AppManager.mCurrentActiveDialog.OnTouchBackKey();
        }
        AppManager.mCurrentActiveDialog = this;

        enable();
        // The old texture and sprite are destroyed before they are replaced, so repeated Show
        // calls do not leave them alive.
        Destroy(mCurrentTexture);
        mCurrentTexture = null;
        mCurrentTexture = texture;
        RectTransform rectTransform = Picture.GetComponent<RectTransform>();

        // Alpha starts at 0, so the new sprite stays invisible until WaitForAppearAnimation fades
        // it in.
        mTextureColor.a = 0;

        Destroy(Picture.sprite);
        Picture.color = mTextureColor;
        Picture.sprite = Sprite.Create(mCurrentTexture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));

        inputField.text = string.Empty;

    }

    public void SetPicture(Image pic = null)
    {
        // Binds Picture to the inspector-assigned pictureImage. The lines below map PictureHold's
        // viewport position to offsets from the screen centre: for example, viewport x 0.75 on a
        // 1080-pixel width gives 810 - 540 = 270.
        Picture = pictureImage;
        int width = Screen.width;
        int height = Screen.height;
        Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(PictureHold.position);
        Vector2 uiRectLocation = new Vector2(
                 ViewportPosition.x * width - (width * 0.5f),
                ViewportPosition.y * height - (height * 0.5f));
    }

    /// <summary>
    /// Locks the buttons and waits timeappear seconds. It then adds Time.smoothDeltaTime to the
    /// alpha each frame until the alpha reaches 1, which is about 60 steps of roughly 0.0167 at 60
    /// fps. Finally it unlocks the buttons and invokes action if one was given.
    /// </summary>
    IEnumerator WaitForAppearAnimation(float timeappear = 0.6f, Action action = null)
    {
        mTextureColor.a = 0;
        disableAllButton();
        yield return new WaitForSeconds(timeappear);
        while (mTextureColor.a < 1)
        {
            mTextureColor.a += Time.smoothDeltaTime;
            Picture.color = mTextureColor;
            yield return null;
        }
        enableAllButton();
        if (action != null)
        {
            action();
        }
    }

    public void OnTouchThrowButton()
    {
        // Discards the picture: logs the delete and shows the finish-tutorial message while the
        // FINISH_TUT_MESSAGE preference is still 0. It frees both textures, and after the hide it
        // disables the dialog and restores the simulation UI and HUD.
        GameConsts.shareSocial = ShareSocial.False;
        Singleton<AnalyticManager>.Instance.SetSharePhotoEvent("DELETE");
        if (PlayerPrefs.GetInt("FINISH_TUT_MESSAGE", 0) == 0)
        {
            MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowFinishTutorialMessage();
            Singleton<AnalyticManager>.Instance.SetTutorialEvent("_DELETE", 28);
        }
        DestroyImmediate(mCurrentTexture, true);
        mCurrentTexture = null;
        DestroyImmediate(mShareTexture, true);
        mShareTexture = null;
        hideWithAction(() =>
        {
            disable();
            MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
            MonoSingleton<SimulationInstanceBehaviour>.Instance.HUD.SetActive(true);
        });
    }

    public void CloseAlbum()
    {
        // Frees both textures and disables the dialog, but unlike endAlbum it does not restore the
        // simulation UI or HUD.
        DestroyImmediate(mCurrentTexture, true);
        mCurrentTexture = null;
        DestroyImmediate(mShareTexture, true);
        mShareTexture = null;
        disable();
    }

    public void OnTouchFacebookButton()
    {
        // Logs the share and shows an alert if the Facebook app is missing. Otherwise it captures
        // the album, saves it to mPathTexture and passes that file to ShareApp.
        GameConsts.shareSocial = ShareSocial.True;
        Singleton<AnalyticManager>.Instance.SetSharePhotoEvent("FACEBOOK");
        if (PlayerPrefs.GetInt("FINISH_TUT_MESSAGE", 0) == 0)
        {
            Singleton<AnalyticManager>.Instance.SetTutorialEvent("_FACEBOOK", 28);
        }
        if (!ShareApp.IsFacebookAppInstalled())
        {
            ShowErrorNotInstallFacebook();
            return;
        }
        takeScreenShot(delegate () {
            ShareApp.Share(ShareApp.ShareAppProvider.FACEBOOK, string.Empty, Singleton<GameText>.Instance.TEXT_FACEBOOK_SHARE_MESSAGE.Replace("http://www.game.example/", " "), mPathTexture);
        });
    }

    public void OnTouchTwitterButton()
    {
        // Same flow as the Facebook handler, using the Twitter app check and the Twitter message.
        GameConsts.shareSocial = ShareSocial.True;
        Singleton<AnalyticManager>.Instance.SetSharePhotoEvent("TWITTER");
        if (PlayerPrefs.GetInt("FINISH_TUT_MESSAGE", 0) == 0)
        {
            Singleton<AnalyticManager>.Instance.SetTutorialEvent("_TWITTER", 28);
        }
        if (!ShareApp.IsTwitterAppInstalled())
        {
            ShowErrorNotInstallTwitter();
            return;
        }

        takeScreenShot(delegate () {
            ShareApp.Share(ShareApp.ShareAppProvider.TWITTER, string.Empty, Singleton<GameText>.Instance.TEXT_TWITTER_SHARE_MESSAGE, mPathTexture);
        });
    }

    public void OnTouchInstagramButton()
    {
        // Same flow again with the Instagram app check; the Twitter share text is reused.
        GameConsts.shareSocial = ShareSocial.True;
        Singleton<AnalyticManager>.Instance.SetSharePhotoEvent("INSTAGRAM");
        if (PlayerPrefs.GetInt("FINISH_TUT_MESSAGE", 0) == 0)
        {
            Singleton<AnalyticManager>.Instance.SetTutorialEvent("_INSTAGRAM", 28);
        }
        if (!ShareApp.IsInstagramAppInstalled())
        {
            ShowErrorNotInstallInstagram();
            return;
        }
        takeScreenShot(delegate () {
            ShareApp.Share(ShareApp.ShareAppProvider.INSTAGRAM, string.Empty, Singleton<GameText>.Instance.TEXT_TWITTER_SHARE_MESSAGE, mPathTexture);
        });
    }

    public void OnTouchYeahButton()
    {
        // Posting through GetSocial requires the Facebook app here. The save button is locked
        // first so repeat taps do nothing.
        if (PlayerPrefs.GetInt("FINISH_TUT_MESSAGE", 0) == 0)
        {
            Singleton<AnalyticManager>.Instance.SetTutorialEvent("_SAVE", 28);
        }
        YeahButton.interactable = false;        
        if (!ShareApp.IsFacebookAppInstalled())
        {
            ShowErrorNotInstallFacebookToUseGetSocial();
            return;
        }

        // With both logins it shares at once, and with only the Facebook login it first logs into
        // GetSocial. With neither it hides the album and asks the player to log in.
        if (MonoSingleton<SocialController>.Instance.isUserLoggedInGetSocial() && MonoSingleton<SocialController>.Instance.isUserLoggedInFacebook())
        {
            _getSocialShareLink();
        }
        else if (MonoSingleton<SocialController>.Instance.isUserLoggedInFacebook())
        {
            MonoSingleton<SocialController>.Instance.directLoginWithGetSocial(_getSocialShareLink, null);
        }
        else
        {
            disable();
            if (!PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
            {
                Singleton<AnalyticManager>.Instance.SetTutorialEvent(string.Empty, 0);
            }

            // On yes, the album comes back without OnEnable's fade and a fade with a 1-second
            // delay runs instead; after it the player is logged into GetSocial, which shares on
            // success or shows a login error whose buttons re-enable the album. On no, the album
            // ends and the cancel is logged.
            AppManager.ShowYesNo(Singleton<GameText>.Instance.TEXT_FACEBOOK_LOGIN_REQUIRE, Singleton<GameText>.Instance.TEXT_FACEBOOK_OFFER_LOGIN_MESSAGE, delegate () {
                GameConsts.shareSocial = ShareSocial.False;
                Singleton<AnalyticManager>.Instance.SetSignUpEvent("POST_PHOTO");
                if (!PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
                {
                    Singleton<AnalyticManager>.Instance.SetTutorialEvent("_OKIE", 29);
                }

                // Cleared so that, if enable triggers OnEnable, only the fade started below runs.
                IsShowAppearPicture = false;

                enable();

                StartCoroutine(WaitForAppearAnimation(1f, delegate () {
                    IsShowAppearPicture = true;
                    // The fade has just unlocked the buttons, so they are locked again while the
                    // GetSocial login is pending.
                    disableAllButton();

                    MonoSingleton<SocialController>.Instance.loginWithGetSocial(_getSocialShareLink,
                    () => {
                        disable();
                        AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_LOGIN_ERROR_TITLE, Singleton<GameText>.Instance.TEXT_LOGIN_ERROR_MESSAGE, enable, enable);
                    });

                }));
            }, delegate
            {
                endAlbum();
                if (!PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
                {
                    Singleton<AnalyticManager>.Instance.SetTutorialEvent("_CANCEL", 29);
                }
                if (PlayerPrefs.GetInt("FINISH_TUT_MESSAGE", 0) == 0)
                {
                    MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowFinishTutorialMessage();
                }

            }, enable, Singleton<GameText>.Instance.TEXT_DIALOG_OKIE, Singleton<GameText>.Instance.TEXT_DIALOG_NO_DELETE_IT, 0, "overlay");
        }
    }

    private void ShowErrorNotInstallFacebook()
    {
        // Each error helper hides the album before its alert and passes enable as both alert
        // callbacks, so either alert button brings the album back.
        disable();
        AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_ALERT_APP_INSTALL_TITLE, Singleton<GameText>.Instance.TEXT_ALERT_FACEBOOK_APP_INSTALL, enable, enable);
    }

    private void ShowErrorNotInstallTwitter()
    {
        disable();
        AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_ALERT_APP_INSTALL_TITLE, Singleton<GameText>.Instance.TEXT_ALERT_TWITTER_APP_INSTALL, enable, enable);
    }

    private void ShowErrorNotInstallInstagram()
    {
        disable();
        // Builds the Instagram text by swapping the app name in the Twitter text, so it depends on
        // that text containing the word Twitter.
        AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_ALERT_APP_INSTALL_TITLE, Singleton<GameText>.Instance.TEXT_ALERT_TWITTER_APP_INSTALL.Replace("Twitter", "Instagram"), enable, enable);
    }

    private void ShowErrorNotInstallFacebookToUseGetSocial()
    {
        disable();
        AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_ALERT_APP_INSTALL_TITLE, Singleton<GameText>.Instance.TEXT_ALERT_FACEBOOK_APP_INSTALL, enable, enable);
    }
    private void _getSocialShareLink()
    {
        // Captures without writing a file, because the GetSocial post uses mShareTexture directly.
        takeScreenShot(_postGetSocial, false);
    }

    private void _postGetSocial()
    {
        // Ends the album and opens the GetSocial activity view. The first window listener shares
        // mShareTexture and calls CameraBehaviour.UseBattery on success. The second shows the
        // pending finish-tutorial message and swaps both listeners for empty ones, so they fire
        // only for this post.
        endAlbum();
        MonoSingleton<SocialController>.Instance.ShowGetSocialActivityView();
        GetSocialSdk.Core.GetSocial.Instance.SetOnWindowStateChangeListener(delegate ()
        {
            MonoSingleton<SocialController>.Instance.shareImageGetSocial(string.Empty, mShareTexture, delegate ()
            {
                CameraBehaviour.UseBattery();
            }, null);
        }, delegate () {
            if (PlayerPrefs.GetInt("FINISH_TUT_MESSAGE", 0) == 0)
            {
                MonoSingleton<SimulationInstanceBehaviour>.Instance.ShowFinishTutorialMessage();
            }
            GetSocialSdk.Core.GetSocial.Instance.SetOnWindowStateChangeListener(delegate () { }, delegate () { });
        });
        Singleton<AnalyticManager>.Instance.SetSharePhotoEvent("SAVE");
    }

    private void endAlbum()
    {
        // Disables the album and returns to the simulation view by showing its UI and HUD.
        disable();
        MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI(true);
        MonoSingleton<SimulationInstanceBehaviour>.Instance.HUD.SetActive(true);
    }

    private void disableAll()
    {
        // Runs before a capture. It replaces the typed text with FilterBadWord's result, hides the
        // field's frame and placeholder, and locks every button before the album rect is read.
        if (!string.IsNullOrEmpty(inputField.text))
        {
            inputField.text = MonoSingleton<SocialController>.Instance.FilterBadWord(inputField.text);
        }
        inputField.enabled = false;
        inputFieldImage.color = transparentColor;
        inputHolder.gameObject.SetActive(false);
        ThrowButton.interactable = false;
        FBButton.interactable = false;
        TWButton.interactable = false;
        YeahButton.interactable = false;
    }
    private void disableAllButton()
    {
        // Locks only the four buttons and leaves the input field as it is; the fade uses this.
        ThrowButton.interactable = false;
        FBButton.interactable = false;
        TWButton.interactable = false;
        YeahButton.interactable = false;
    }

    private void enableAll()
    {
        // Undoes disableAll after a capture and also resets the button tints to white.
        inputField.enabled = true;
        inputFieldImage.color = Color.white;
        inputHolder.gameObject.SetActive(true);
        ThrowButton.interactable = true;
        FBButton.interactable = true;
        TWButton.interactable = true;
        YeahButton.interactable = true;

        ThrowButton.GetComponent<Image>().color = Color.white;
        FBButton.GetComponent<Image>().color = Color.white;
        TWButton.GetComponent<Image>().color = Color.white;
        YeahButton.GetComponent<Image>().color = Color.white;
    }

    private void enableAllButton()
    {
        ThrowButton.interactable = true;
        FBButton.interactable = true;
        TWButton.interactable = true;
        YeahButton.interactable = true;
    }

    private void Activate()
    {
        enable();
        enableAll();
    }

    private void takeScreenShot(Action action, bool needToSaveFile = true)
    {
        // Returns at once while a capture is running. Otherwise it locks the UI and reads the
        // pixels in the rect spanned by Original, Right and Top. It replaces mShareTexture with
        // the result and sets mPathTexture. When needToSaveFile is true, it waits for SaveFile to
        // finish before unlocking and running action through AppManager.SafeCall.
        if (IsTakingScreenShot)
        {
            return;
        }
        disableAll();
        IsTakingScreenShot = true;
        Rect rectAlbum = AppManager.getTextureRect(Original, Right, Top);
        MonoSingleton<AppManager>.Instance.TakeScreenshotRectWithReadPixel(delegate (Texture2D result) {
            DestroyImmediate(mShareTexture, true);
            mShareTexture = null;
            mShareTexture = result;
            mPathTexture = getSharePath();
            if (needToSaveFile)
            {
                MonoSingleton<AppManager>.Instance.SaveFile(mShareTexture, mPathTexture, delegate () {
                    enableAll();
                    IsTakingScreenShot = false;
                    AppManager.SafeCall(action);
                });
            }
            else
            {
                enableAll();
                IsTakingScreenShot = false;
                AppManager.SafeCall(action);
            }
        }, 1, rectAlbum);
    }

    private string getSharePath()
    {
        // Builds SavePath + /share + numofshare + .png, so numofshare 3 ends in /share3.png, and
        // an unchanged count gives the same path again.
        return "" + GameUtils.SavePath + "/share" + PlayerData.Current.numofshare + ".png";
    }
}
