/*
 * Shows one selectable friend row. Init fills in the name and starts an avatar download. The
 * toggle adds or removes this row in a list shared with the caller, and the caller reads the
 * chosen friends from that list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FBFriend : MonoBehaviour
{
    public Text Name;
    public Image Picture;
    public Toggle Check;

    public FBFriendData Data { get; private set; }

    private List<FBFriend> _sendList;

    public void Init(FBFriendData data, List<FBFriend> sendList)
    {
        if (data == null)
        {
            return;
        }

        Data = data;
        Name.text = Data.Name;
        LoadImgFromURL(Data.PictureURL);
        _sendList = sendList;
    }

    void OnEnable()
    {
        // Retries the avatar when no sprite is set yet, for example after a failed download.
        if (Data != null && Picture.sprite == null)
        {
            LoadImgFromURL(Data.PictureURL);
        }
    }

    public void OnCheckToggle()
    {
        if (Check.isOn)
        {
            // The Contains check keeps duplicates out of the shared list when the toggle fires
            // repeatedly.
            if (!_sendList.Contains(this))
            {
                _sendList.Add(this);
            }
        }
        else
        {
            _sendList.Remove(this);
        }
    }

    #region fb friend data

    private void LoadImgFromURL(string imgURL)
    {
        if (string.IsNullOrEmpty(imgURL))
        {
            return;
        }

        StartCoroutine(LoadImgEnumerator(imgURL));
    }

    IEnumerator LoadImgEnumerator(string imgURL)
    {
        WWW www = new WWW(imgURL);
        yield return www;

        // On a download error the sprite stays unset, which lets OnEnable try again.
        if (www.error != null)
        {
            yield break;
        }

        if (www.texture != null)
        {
            // Takes a 128 by 128 region from the texture's bottom-left corner, with a bottom-left
            // pivot.
            Picture.sprite = Sprite.Create(www.texture, new Rect(0, 0, 128, 128), new Vector2());
        }
    }
    #endregion
}
