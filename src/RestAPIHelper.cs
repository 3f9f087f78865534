/*
 * Sends GET and POST requests with WWW and waits for them in a coroutine on this singleton. On
 * success the response text goes into the shared Results field and the parameterless callback
 * runs, so callers read Results there; a later response overwrites an earlier one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RestAPIHelper : Singleton<RestAPIHelper>
{
    private string results;
    public string Results
    {
        get { return results; }
    }

    public WWW GET(string url, Action onComplete)
    {
        WWW www = new WWW(url);
        StartCoroutine(WaitForRequest(www, onComplete));
        return www;
    }

    public WWW POST(string url, Dictionary<string, string> post, Action onComplete)
    {
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> post_arg in post)
        {
            form.AddField(post_arg.Key, post_arg.Value);
        }
        WWW www = new WWW(url, form);
        StartCoroutine(WaitForRequest(www, onComplete));
        return www;
    }

    /// <summary>
    /// On error only the message is logged; onComplete is not called and Results keeps its old
    /// value.
    /// </summary>
    private IEnumerator WaitForRequest(WWW www, System.Action onComplete)
    {
        yield return www;

        // check for errors
        if (www.error == null)
        {
            results = www.text;
            Debug.Log("RESULT: " + results);
            onComplete();
        }
        else
        {
            Debug.Log(www.error);
        }
    }
}
