/*
 * On start, fetches a fixed URL with WWW inside a coroutine and, only when the download reports no
 * error, parses the response text as JSON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class GetJsonDataFromUrl : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        StartCoroutine(FetchJson());
    }

    IEnumerator FetchJson()
    {
        string url = "http://203.0.113.10:7777/fc?id=ios&lang=ja";
        using (WWW www = new WWW(url))
        {
            yield return www;
            if( www.error == null )
            {
                Json.Deserialize(www.text);
            }
        }
    }
}
