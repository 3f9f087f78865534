// Stand-in for Twitter sign-in (TwitterHelper): signing in needs the Twitter app and its web
// authorisation, which are not here: Login reports failure and no player is ever signed in.
using System;
using UnityEngine;

public class TwitterHelper : MonoBehaviour
{
	public void Login(Action success, Action fail)
	{
		Debug.Log("[TwitterHelper] Twitter sign-in is not available");
		if (fail != null)
			fail();
	}

	public bool isUserLoggedIn()
	{
		return false;
	}
}
