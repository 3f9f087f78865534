using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Ask Friends dialog (prefabs/simulation/DialogAskFriends): the player's Facebook friends who
/// play the game (Graph /me/friends), one FBFriend row each under FriendsPanel. Send asks the
/// checked ones for fish (an ASKFOR app request), Invite opens Facebook's own picker
/// (FBSocialProvider.Invite) for anyone else; either closes the dialog once sent.
/// </summary>
public class DialogAskFriendsBehaviour : Dialog
{
	public Text Title;
	public GameObject FriendsPanel;
	[HideInInspector]
	public List<FBFriend> SendList = new List<FBFriend>();

	protected override void Init()
	{
		base.Init();
		AppManager.SafeSetText(Title, Singleton<GameText>.Instance.TEXT_BUTTON_ASK_FRIENDS);
		FB.API("/me/friends?fields=id,name,picture", HttpMethod.GET, FriendsCallback);
	}

	void FriendsCallback(IGraphResult result)
	{
		object friendsObj;
		if (result.Error != null || !result.ResultDictionary.TryGetValue("data", out friendsObj))
		{
			return;
		}
		Object friendPrefab = Resources.Load(GameConsts.DEFAULT_PREFAB_FRIEND);
		foreach (object userObj in (List<object>)friendsObj)
		{
			Dictionary<string, object> user = (Dictionary<string, object>)userObj;
			FBFriendData data = new FBFriendData { ID = user["id"] as string, Name = user["name"] as string };
			data.DeserializePictureURL(user);
			GameObject friendGO = (GameObject)Instantiate(friendPrefab);
			friendGO.transform.SetParent(FriendsPanel.transform);
			friendGO.transform.localScale = Vector3.one;
			friendGO.GetComponent<FBFriend>().Init(data, SendList);
		}
	}

	public void OnTouchSendButton()
	{
		Singleton<SoundController>.Instance.playButtonSound();
		if (SendList.Count == 0)
		{
			return;
		}
		FB.AppRequest(
			message: Singleton<GameText>.Instance.TEXT_MESSAGE_ASK_FISH,
			to: SendList.Select(friend => friend.Data.ID).ToList(),
			data: FBRequestType.ASKFOR.ToString(),
			title: Singleton<GameText>.Instance.TEXT_BUTTON_ASK_FRIENDS,
			callback: result =>
			{
				if (result.Error == null && !result.Cancelled)
				{
					OnTouchCloseButton();
				}
			});
	}

	public void OnTouchInviteButton()
	{
		Singleton<SoundController>.Instance.playButtonSound();
		ClassSingleton<FBSocialProvider>.Instance.Invite(Singleton<GameText>.Instance.TEXT_MESSAGE_ASK_FISH, Singleton<GameText>.Instance.TEXT_BUTTON_ASK_FRIENDS,
			(request, to) => OnTouchCloseButton(), () => { }, () => { });
	}

	public override void OnTouchCloseButton()
	{
		closeWithAction(() => MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI());
	}
}
