/*
 * Holds one friend's ID, name and picture URL; DeserializePictureURL reads the URL from nested
 * dictionaries keyed picture, then data, then url.
 */
using System.Collections.Generic;

public class FBFriendData
{
    public string ID;
    public string Name;
    public string PictureURL;

    public void DeserializePictureURL(object userObject)
    {
        Dictionary<string, object> userDict = userObject as Dictionary<string, object>;
        object pictureObj;
        // Without a picture key, PictureURL is left unchanged; userObject must be a
        // Dictionary<string, object>.
        if (userDict.TryGetValue("picture", out pictureObj))
        {
            Dictionary<string, object> pictureData = (Dictionary<string, object>)((Dictionary<string, object>)pictureObj)["data"];
            PictureURL = (string)pictureData["url"];
        }
    }
}
