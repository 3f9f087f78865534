using System;
using Twitter;
using UnityEngine;

/// <summary>
/// Twitter sign-in for sharing. Signing in needs the Twitter app and its web authorisation, which
/// this build does not have: Login reports failure and no player is signed in.
/// </summary>
public class TwitterHelper : MonoBehaviour
{
	private AccessTokenResponse accessToken;

	public void Login(Action success, Action fail)
	{
		Debug.Log("[TwitterHelper] Twitter sign-in is not available");
		if (fail != null)
			fail();
	}

	public bool isUserLoggedIn()
	{
		return accessToken != null && !string.IsNullOrEmpty(accessToken.Token);
	}
}
