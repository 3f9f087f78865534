/*
 * Popup that shows one chosen card, animates it open and closed, and captures the bordered card
 * area as an image for sharing. Init shows the card with a scale tween, shrinking it first if the
 * panel is already open. DoClose scales the panel away and runs the stored callback once. DOShare
 * logs analytics, fixes the caption through eCardsManager and then calls Share, which captures the
 * area set by Origin, Right and Top, saves it to a file and opens native sharing.
 * IsTakingScreenShot blocks a second capture until the first one is done.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class eCardsShare : MonoBehaviour {
	[Header("UI")]
	public Image UIImage;
	public Image UIBackground;
	public Image UIIconButton;

	private Action OnClose;
	[Header("Border")]
	public Transform Origin;
	public Transform Right;
	public Transform Top;

	protected bool IsTakingScreenShot;
	private Texture2D mCurrentTexture;
	private Texture2D mShareTexture;
	private string mPathTexture;

	public InputField TextInput;

	private eCardsTem currentCard;

	public Sprite[] iconButton;
    #region Template
    public void Init(eCardsTem card, Action OnClose = null)
	{
		// Mission cards use icon 0 and other cards use icon 1.
		if (card.IsHaveMission)
		{
            UIIconButton.sprite = iconButton[0];
        }
		else
			UIIconButton.sprite = iconButton[1];
		TextInput.text = string.Empty;
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
            UIBackground.transform.localScale = Vector3.zero;

            UIBackground.transform.DOKill();
            UIBackground.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
            UIImage.sprite = card.UIImage.sprite;
        }
		else
		{
			// If the panel is already open, it shrinks first and then grows again with the new
			// card's image.
			UIBackground.transform.DOKill();
            UIBackground.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
			{
                gameObject.SetActive(true);
                UIBackground.transform.DOKill();
                UIBackground.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
                UIImage.sprite = card.UIImage.sprite;
            });
		}
		currentCard = card;
		// Replaces any earlier callback, so that one will not run.
		this.OnClose = OnClose;
	}
    bool _isClosing;
    public void DoClose()
	{
		// Calls made during the 0.4 s close tween are ignored. The callback is cleared after it
		// runs, so it fires once.
		if (!_isClosing)
		{
			_isClosing = true;
			UIBackground.transform.DOKill();
			UIBackground.transform.DOScale(Vector3.zero, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
			{
				gameObject.SetActive(false);

				if (!ReferenceEquals(OnClose, null))
				{
					OnClose();
					OnClose = null;
				}
				_isClosing = false;
			});
		}
	}

	#endregion

	#region Share

	// Public funtions
	public void DOShare()
	{
		int cardId = 0;
		// The card id is the sprite's name read as a number, and names that are not numbers give
		// 0.
		int.TryParse(UIImage.sprite.name, out cardId);
        AnalyticManager.Instance.SetECardEvent(cardId);

        // Caption
        eCardsManager.Instance.DoShare(string.IsNullOrEmpty(TextInput.text) ? string.Empty : TextInput.text);
        Share(() =>
        {
            ShareApp.Share(ShareApp.ShareAppProvider.NATIVE, string.Empty, string.Empty, mPathTexture, string.Empty, false, true);
        }, true);
    }

    public void Share(Action action, bool needToSaveFile = true)
    {
        if (IsTakingScreenShot)
        {
            return;
        }
        // Mission cards post an OnCollect event as soon as a share starts.
        if (currentCard.IsHaveMission)
        {
            EventDispatcher.Instance.PostEvent(EventID.OnCollect, "12.0");
        }

        IsTakingScreenShot = true;
        Rect readPixelRect = AppManager.getTextureRect(Origin, Right, Top, 1f, false);
        AppManager.Instance.TakeScreenshotRectWithReadPixel(delegate (Texture2D result)
        {
            // Destroys the previous capture before keeping the new one, so only the latest texture
            // is held.
            DestroyImmediate(mShareTexture, true);
            mShareTexture = null;
            mShareTexture = result;
            // The file name depends on numofshare, so the same count writes over the same file.
            mPathTexture = getSharePath();

            
            if (needToSaveFile)
            {
                // The action runs only after saving finishes, so native sharing receives a written
                // file.
                AppManager.Instance.SaveFile(mShareTexture, mPathTexture, delegate ()
                {
                    IsTakingScreenShot = false;
                    AppManager.SafeCall(action);
                });
            }
            else
            {
                IsTakingScreenShot = false;
                AppManager.SafeCall(action);
            }
        }, 1f, readPixelRect);
    }
	private string getSharePath()
    {
        return GameUtils.SavePath + "/share" + PlayerData.Current.numofshare + ".png";
    }
    #endregion
}
