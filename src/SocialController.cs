/*
 * Connects the game to GetSocial, OneSignal and Facebook. Start sets up Facebook and push
 * notifications, then Init configures GetSocial with invite plugins and with listeners for user
 * actions, activity-button clicks and user-written text. Activity actions arrive as
 * underscore-separated ids, and HandleAction routes them to feedback, URL opening or purchases.
 * Every purchase goes through BuySomething, which asks for confirmation, charges PlayerData coins
 * or diamonds and then runs a grant callback for the item. Likes, posts and comments require a
 * Facebook login, and logging in to GetSocial attaches the Facebook access token as an identity,
 * reading the getSocial field that Init assigns.
 */
using GetSocialSdk.Core;
using GetSocialSdk.Ui;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Twitter;
using UnityEngine;
using UnityEngine.Networking;

public class SocialController : MonoSingleton<SocialController>
{
	private const string TAG = "[SocialController] ";
	private const string GET_SOCIAL_ID = "GETSOCIAL_APP_ID_PLACEHOLDER";
	private const string ONESIGNAL_APP_ID = "ONESIGNAL_APP_ID_PLACEHOLDER";
	private const string ONESIGNAL_PROJECT_NUMBER = "PROJECT_NUMBER_PLACEHOLDER";

	public GetSocial getSocial;

	/// <summary>
	/// The Facebook provider is initialised before Init runs, because GetSocial's success callback
	/// reads the Facebook name and avatar through UpdateInfo.
	/// </summary>
	private void Start()
	{
		ClassSingleton<FBSocialProvider>.Instance.Init();
		// The settings turn on the automatic permission prompt and in-app launch URLs, and
		// InFocusDisplaying None stops OneSignal from displaying notifications that arrive while
		// the app is in focus; nothing takes effect until EndInit.
		OneSignal.StartInit(ONESIGNAL_APP_ID, ONESIGNAL_PROJECT_NUMBER).Settings(new Dictionary<string, bool>
		{
			{
				"kOSSettingsAutoPrompt",
				true
			},
			{
				"kOSSettingsInAppLaunchURL",
				true
			}
		}).InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None).EndInit();
		Init();
	}

	/// <summary>
	/// Stores the GetSocial instance first because every later method reads getSocial. Plugins and
	/// listeners are registered right after Init is requested, without waiting for its success
	/// callback, and the failure callback does nothing.
	/// </summary>
	public void Init()
	{
		getSocial = GetSocial.Instance;
		// On success, copies the Facebook profile onto the GetSocial user and sets the UI language
		// to English.
		getSocial.Init(GET_SOCIAL_ID, delegate
		{
			UpdateInfo();
			getSocial.SetLanguage("en");
		}, delegate
		{
		});
		getSocial.RegisterPlugin("facebook", new FacebookInvitePlugin());
		getSocial.RegisterPlugin("facebookmessenger", new FacebookMessengerInvitePlugin());
		getSocial.SetOnUserPerformedActionListener(onUserActionPerformed);
		getSocial.SetOnActivityActionClickListener(delegate(string actionId)
		{
			HandleAction(actionId);
		});
		// Each piece of user text goes through FilterBadWord, and the filtered string is what the
		// listener returns to GetSocial.
		getSocial.SetOnUserGeneratedContentListener(delegate(GetSocial.ContentSource source, string content)
		{
			return FilterBadWord(content);
		});
	}

	/// <summary>
	/// Builds a run of num asterisks, so 3 gives "***"; a num of zero or less gives an empty
	/// string.
	/// </summary>
	private string censorBadWord(int num)
	{
		string text = string.Empty;
		for (int i = 0; i < num; i++)
		{
			text += '*';
		}
		return text;
	}

	/// <summary>
	/// Builds one case-insensitive, whole-word regex per entry in GameModel.Instance.badWords and
	/// applies them in turn, each to the previous result. The optional "s" group also matches a
	/// simple plural, so with the word "cat" the input "Cats here" becomes "*** here". The
	/// replacement is always three asterisks, whatever the word's length. An empty list returns the
	/// input unchanged.
	/// </summary>
	public string FilterBadWord(string input)
	{
		string[] badWords = GameModel.Instance.badWords;
		IEnumerable<Regex> source = from x in badWords
		select new Regex(string.Format("\\b({0})(s?)\\b", x), RegexOptions.IgnoreCase);
		string result = source.Aggregate(input, (string current, Regex matcher) => matcher.Replace(current, "***"));
		return result;
	}

	/// <summary>
	/// Logs an analytics event for comments, likes, posts and chats, then tells GetSocial through
	/// finalizeAction whether the action may go ahead. Posting and liking need a Facebook login:
	/// with one, the action proceeds at once; without one, the GetSocial view closes and a dialog
	/// offers login. All other actions, chat included, are finalized with true.
	/// </summary>
	private void onUserActionPerformed(GetSocial.UserPerformedAction action, Action<bool> finalizeAction)
	{
		if (action == GetSocial.UserPerformedAction.PostComment)
		{
			Singleton<AnalyticManager>.Instance.SetGetSocialEvent("COMMENT");
		}
		else if (action == GetSocial.UserPerformedAction.LikeComment)
		{
			Singleton<AnalyticManager>.Instance.SetGetSocialEvent("LIKE_COMMENT");
		}
		else if (action == GetSocial.UserPerformedAction.LikeActivity)
		{
			Singleton<AnalyticManager>.Instance.SetGetSocialEvent("LIKE_PHOTO");
		}
		else if (action == GetSocial.UserPerformedAction.PostActivity)
		{
			Singleton<AnalyticManager>.Instance.SetGetSocialEvent("POST_PHOTO");
		}
		else if (action == GetSocial.UserPerformedAction.SendPrivateChatMessage)
		{
			Singleton<AnalyticManager>.Instance.SetGetSocialEvent("CHAT");
		}
		if (action == GetSocial.UserPerformedAction.PostActivity || action == GetSocial.UserPerformedAction.PostComment || action == GetSocial.UserPerformedAction.LikeActivity || action == GetSocial.UserPerformedAction.LikeComment)
		{
			string text = Singleton<GameText>.Instance.TEXT_FACEBOOK_OFFER_LOGIN_TO_USE_LIKE_POST;
			string signUpContext = "LIKE";
			// Posting a comment or an activity switches both the dialog text and the sign-up
			// analytics context from the like wording to COMMENT.
			if (action == GetSocial.UserPerformedAction.PostComment || action == GetSocial.UserPerformedAction.PostActivity)
			{
				text = Singleton<GameText>.Instance.TEXT_FACEBOOK_OFFER_LOGIN_TO_USE_POST_COMMENT;
				signUpContext = "COMMENT";
			}
			if (isUserLoggedInFacebook())
			{
				finalizeAction(obj: true);
				return;
			}
			MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);
			GetSocial.Instance.CloseView(animated: false);
			// Accepting logs the sign-up and runs the Facebook-then-GetSocial login. A completed
			// login reopens the activity view and finalizes with true, while a failed one shows an
			// error and finalizes with false. Declining or closing restores the UI and reopens the
			// view without calling finalizeAction.
			AppManager.ShowYesNo(Singleton<GameText>.Instance.TEXT_FACEBOOK_LOGIN_REQUIRE, text, delegate
			{
				Singleton<AnalyticManager>.Instance.SetSignUpEvent(signUpContext);
				loginWithGetSocial(delegate
				{
					ShowGetSocialActivityView();
					finalizeAction(obj: true);
					MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
				}, delegate
				{
					AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_LOGIN_ERROR_TITLE, Singleton<GameText>.Instance.TEXT_LOGIN_ERROR_MESSAGE);
					finalizeAction(obj: false);
					MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
				});
			}, delegate
			{
				MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
				ShowGetSocialActivityView();
			}, delegate
			{
				MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
				ShowGetSocialActivityView();
			}, Singleton<GameText>.Instance.TEXT_DIALOG_OKIE, Singleton<GameText>.Instance.TEXT_PREFAB_EXTEND_POPULATION_LATER);
		}
		else
		{
			finalizeAction(obj: true);
		}
	}

	/// <summary>
	/// The first token picks the handler, and purchase ids carry currency, cost and item fields
	/// after it; for example "CAT_COIN_200_tabby" buys skin "tabby" for 200 coins. Because ids are
	/// split on '_', no field can itself contain an underscore. "FEEDBACK" is matched as a whole
	/// before splitting. Purchase ids with too few fields or a rejected cost are ignored without
	/// notice.
	/// </summary>
	public void HandleAction(string actionId)
	{
		if (actionId == "FEEDBACK")
		{
			SendFeedback();
			return;
		}
		string[] array = actionId.Split('_');
		if (array.Length > 0)
		{
			string text = array[0];
			int cost;
			if (text == "URL")
			{
				OpenUrl(array[1]);
			}
			else if (text == "CLOTH")
			{
				// Cloth ids need five fields: CLOTH, currency, cost, type and id, so
				// "CLOTH_DIAMOND_5_Hat_7" calls BuyClothItem("DIAMOND", 5, "Hat", "7").
				if (array.Length > 4 && TryParseCost(array[2], out cost))
				{
					BuyClothItem(array[1], cost, array[3], array[4]);
				}
			}
			else if (text == "CAT")
			{
				if (array.Length > 3 && TryParseCost(array[2], out cost))
				{
					BuyCat(array[1], cost, array[3]);
				}
			}
			else if (text == "TOY")
			{
				if (array.Length > 3 && TryParseCost(array[2], out cost))
				{
					BuyToy(array[1], cost, array[3]);
				}
			}
			else if (text == "BOX")
			{
				if (array.Length > 3 && TryParseCost(array[2], out cost))
				{
					BuyBox(array[1], cost, array[3]);
				}
			}
		}
	}

	/// <summary>
	/// Accepts only values that parse as integers and are zero or more, so "-5" and "abc" are
	/// rejected and "0" is allowed.
	/// </summary>
	private static bool TryParseCost(string value, out int cost)
	{
		return int.TryParse(value, out cost) && cost >= 0;
	}

	private void SendFeedback()
	{
		Singleton<SoundController>.Instance.playButtonSound();
		MailHelper.SendMailFeedback();
	}

	private void OpenUrl(string url)
	{
		Application.OpenURL(url);
	}

	/// <summary>
	/// Closes the GetSocial view, hides the game UI and asks for confirmation, with the item name
	/// and cost in the message. On yes, "COIN" charges coins and any other currency string charges
	/// diamonds. The balance is deducted first, then onSuccess grants the item, then PlayerData is
	/// saved, so the grant goes into the same save. Cancel and close only bring the UI back.
	/// </summary>
	private void BuySomething(string currency, int cost, string itemName, Action onSuccess)
	{
		getSocial.CloseView(animated: false);
		MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);
		string text = string.Format(Singleton<GameText>.Instance.BUY_CONFIRM_DESC, itemName, cost);
		AppManager.ShowYesNoSmall(Singleton<GameText>.Instance.BUY_CONFIRM_TITLE, text, delegate
		{
			if (currency == "COIN")
			{
				// A balance equal to the cost is enough: with 100 coins, a 100-coin item leaves 0.
				if (PlayerData.Current.coin >= cost)
				{
					PlayerData.Current.coin -= cost;
					if (onSuccess != null)
					{
						onSuccess();
					}
					PlayerData.Save();
					Singleton<AnalyticManager>.Instance.SetCoinUseEvent(cost, "GetSocialPurchase", "GETSOCIAL", "NONE");
				}
				else
				{
					getSocial.CloseView(animated: false);
					MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);
					AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_COIN_TITLE, Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_COIN_DESC, delegate
					{
						// The coin shop gets its source tag through a callback; the diamond branch
						// below passes a UI-restore callback instead and sets IAPController.source
						// directly.
						MonoSingleton<SimulationInstanceBehaviour>.Instance.OpenShop(OpenShopTo.Coin, null, delegate
						{
							MoreCoins.Instance.source = "PURCHASE_CLOTHES";
						});
					}, delegate
					{
						MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
					});
				}
			}
			else if (PlayerData.Current.diamond >= cost)
			{
				PlayerData.Current.diamond -= cost;
				if (onSuccess != null)
				{
					onSuccess();
				}
				PlayerData.Save();
				Singleton<AnalyticManager>.Instance.SetDiamondUseEvent(cost, "GETSOCIAL", "NONE");
			}
			else
			{
				getSocial.CloseView(animated: false);
				MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);
				AppManager.ShowAlert(Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_TITLE, Singleton<GameText>.Instance.TEXT_DIALOG_NOT_ENOUGH_DIAMOND_DESC, delegate
				{
					MonoSingleton<SimulationInstanceBehaviour>.Instance.OpenShop(OpenShopTo.Diamond, delegate
					{
						MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
					});
					IAPController.source = "GETSOCIAL";
				}, delegate
				{
					MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
				});
			}
		}, delegate
		{
			MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
		}, delegate
		{
			MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
		}, Singleton<GameText>.Instance.TEXT_DIALOG_YES, Singleton<GameText>.Instance.TEXT_PREFAB_CLOTH_SHOP_CLOSE);
	}

	/// <summary>
	/// The display name comes from the key "Shop&lt;type&gt;.&lt;id&gt;" and is reshaped when the
	/// Arabic culture is loaded. On success the cloth returns to the item panel as a new item, a
	/// cloth notice is recorded and the panel counts refresh before the success alert.
	/// </summary>
	private void BuyClothItem(string currency, int cost, string type, string id)
	{
		string nameLocalized = SmartLocalization.LanguageManager.Instance.GetTextValue("Shop" + type + "." + id);
		if (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ar")
		{
			nameLocalized = ArabicSupport.ArabicFixer.Fix(nameLocalized);
		}
		BuySomething(currency, cost, nameLocalized, delegate
		{
			PanelItemBehaviour.Instance.returnClothToPanel(type, id, makeNewItem: true);
			GameModel.AddNewItemToInventory();
			GameModel.addListClothNotice(type, id);
			PanelItemBehaviour.Instance.scrollRect.updateNumOfItem();
			PanelItemBehaviour.Instance.updateNotice();
			MonoSingleton<SimulationInstanceBehaviour>.Instance.turnOnNotifyNewItem();
			AppManager.ShowAlert(Singleton<GameText>.Instance.BUY_SUCCESS_TITLE, string.Format(Singleton<GameText>.Instance.BUY_SUCCESS_DESC, nameLocalized), delegate
			{
				MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(withAnim: true);
				MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
			}, delegate
			{
				MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(withAnim: true);
				MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
			});
		});
	}

	/// <summary>
	/// Shows the raw skin string as the item name, with no localisation lookup. On success a new
	/// MeowProperties built from that skin is added to the item panel.
	/// </summary>
	private void BuyCat(string currency, int cost, string skin)
	{
		BuySomething(currency, cost, skin, delegate
		{
			MeowProperties meow = new MeowProperties(skin);
			PanelItemBehaviour.Instance.returnCatToPanel(meow, makeNewItem: true);
			GameModel.AddNewItemToInventory();
			PanelItemBehaviour.Instance.scrollRect.updateNumOfItem();
			PanelItemBehaviour.Instance.updateNotice();
			MonoSingleton<SimulationInstanceBehaviour>.Instance.turnOnNotifyNewItem();
			// Hides the game UI again before the success alert; both alert callbacks refresh the
			// currency display with animation and show the UI.
			MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);
			AppManager.ShowAlert(Singleton<GameText>.Instance.BUY_SUCCESS_TITLE, string.Format(Singleton<GameText>.Instance.BUY_SUCCESS_DESC, skin), delegate
			{
				MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(withAnim: true);
				MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
			}, delegate
			{
				MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(withAnim: true);
				MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
			});
		});
	}

	/// <summary>
	/// The name comes from "ShopFeatured.&lt;id&gt;". The grant adds effect id to the panel with a
	/// count of 1 and records an effect notice.
	/// </summary>
	private void BuyToy(string currency, int cost, string id)
	{
		string nameLocalized = SmartLocalization.LanguageManager.Instance.GetTextValue("ShopFeatured." + id);
		if (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ar")
		{
			nameLocalized = ArabicSupport.ArabicFixer.Fix(nameLocalized);
		}
		BuySomething(currency, cost, nameLocalized, delegate
		{
			PanelItemBehaviour.Instance.returnEffectToPanel(id, 1);
			GameModel.AddNewItemToInventory();
			GameModel.addListEffectNotice(id);
			PanelItemBehaviour.Instance.scrollRect.updateNumOfItem();
			PanelItemBehaviour.Instance.updateNotice();
			MonoSingleton<SimulationInstanceBehaviour>.Instance.turnOnNotifyNewItem();
			MonoSingleton<SimulationInstanceBehaviour>.Instance.hideUI(isHideOtherUI: false);
			AppManager.ShowAlert(Singleton<GameText>.Instance.BUY_SUCCESS_TITLE, string.Format(Singleton<GameText>.Instance.BUY_SUCCESS_DESC, nameLocalized), delegate
			{
				MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(withAnim: true);
				MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
			}, delegate
			{
				MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(withAnim: true);
				MonoSingleton<SimulationInstanceBehaviour>.Instance.showUI();
			});
		});
	}

	/// <summary>
	/// Replaces rewardAcquired with a new list holding 7, 8 or 9 for COMMON, RARE or LEGENDARY
	/// before the purchase is confirmed. An unrecognised id leaves the list empty and the name
	/// empty. After a successful buy, both alert callbacks hand over to CheckUnboxReward rather
	/// than showing the UI.
	/// </summary>
	private void BuyBox(string currency, int cost, string id)
	{
		PlayerData.Current.rewardAcquired = new List<int>();
		string itemName = string.Empty;
		if (id == "COMMON")
		{
			PlayerData.Current.rewardAcquired.Add(7);
			itemName = SmartLocalization.LanguageManager.Instance.GetTextValue("ShopFeatured.common_box");
		}
		else if (id == "RARE")
		{
			PlayerData.Current.rewardAcquired.Add(8);
			itemName = SmartLocalization.LanguageManager.Instance.GetTextValue("ShopFeatured.rare_box");
		}
		else if (id == "LEGENDARY")
		{
			PlayerData.Current.rewardAcquired.Add(9);
			itemName = SmartLocalization.LanguageManager.Instance.GetTextValue("ShopFeatured.legendary_box");
		}
		if (SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode == "ar")
		{
			itemName = ArabicSupport.ArabicFixer.Fix(itemName);
		}
		BuySomething(currency, cost, itemName, delegate
		{
			// Turns on the black overlay and activates dialogPreventRayCast while the success
			// alert is shown.
			MonoSingleton<SimulationInstanceBehaviour>.Instance.black.turnOn();
			MonoSingleton<SimulationInstanceBehaviour>.Instance.dialogPreventRayCast.SetActive(value: true);
			AppManager.ShowAlert(Singleton<GameText>.Instance.BUY_SUCCESS_TITLE, string.Format(Singleton<GameText>.Instance.BUY_SUCCESS_DESC, itemName), delegate
			{
				MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(withAnim: true);
				MonoSingleton<SimulationInstanceBehaviour>.Instance.CheckUnboxReward();
			}, delegate
			{
				MonoSingleton<SimulationInstanceBehaviour>.Instance.UpdateCoinAndDiamond(withAnim: true);
				MonoSingleton<SimulationInstanceBehaviour>.Instance.CheckUnboxReward();
			});
		});
	}

	/// <summary>
	/// fail is passed for both of the provider's failure callbacks, so the caller gets the same
	/// signal for either kind of failure.
	/// </summary>
	public void loginWithFacebook(Action success, Action fail)
	{
		ClassSingleton<FBSocialProvider>.Instance.LoginWithReadPermission(success, fail, fail);
	}

	public void loginWithTwitter(Action success, Action fail)
	{
		MonoSingleton<TwitterHelper>.Instance.Login(success, fail);
	}

	/// <summary>
	/// Requires GetSocial to be initialised; otherwise fail runs through AppManager.SafeCall.
	/// Without a Facebook session, a Facebook login runs first, and only its success goes on to
	/// attach the identity.
	/// </summary>
	public void loginWithGetSocial(Action success, Action fail)
	{
		if (getSocial.IsInitialized)
		{
			if (isUserLoggedInFacebook())
			{
				_loginWithGetSocial(success, fail);
			}
			else
			{
				loginWithFacebook(delegate
				{
					_loginWithGetSocial(success, fail);
				}, delegate
				{
					fail();
				});
			}
		}
		else
		{
			AppManager.SafeCall(fail);
		}
	}

	/// <summary>
	/// Skips the Facebook session check and attaches whatever access token the Facebook provider
	/// returns at that moment.
	/// </summary>
	public void directLoginWithGetSocial(Action success, Action fail)
	{
		if (getSocial.IsInitialized)
		{
			_loginWithGetSocial(success, fail);
		}
		else
		{
			AppManager.SafeCall(fail);
		}
	}

	/// <summary>
	/// Attaches the Facebook access token to the current GetSocial user as an identity. success and
	/// fail are set to null after their first call, so each fires at most once per attempt. On an
	/// identity conflict the remote user is chosen and success is reported right after
	/// resolveAction is called, and UpdateInfo does not run on that path.
	/// </summary>
	private void _loginWithGetSocial(Action success, Action fail)
	{
		string accessToken = ClassSingleton<FBSocialProvider>.Instance.GetAccessToken();
		UserIdentity identity = UserIdentity.CreateFacebookIdentity(accessToken);
		getSocial.CurrentUser.AddUserIdentity(identity, delegate(CurrentUser.AddIdentityResult result)
		{
			UpdateInfo();
			if (success != null)
			{
				success();
				success = null;
			}
		}, delegate(string error)
		{
			if (fail != null)
			{
				fail();
				fail = null;
			}
		}, delegate(User currentUser, User remoteUser, Action<CurrentUser.AddIdentityConflictResolutionStrategy> resolveAction)
		{
			resolveAction(CurrentUser.AddIdentityConflictResolutionStrategy.Remote);
			if (success != null)
			{
				success();
				success = null;
			}
		});
	}

	/// <summary>
	/// Copies the Facebook name and avatar URL onto the GetSocial user, skipping either one when it
	/// is null or empty; the results of both calls are ignored.
	/// </summary>
	public void UpdateInfo()
	{
		string fBName = ClassSingleton<FBSocialProvider>.Instance.GetFBName();
		string avatarUrl = ClassSingleton<FBSocialProvider>.Instance.GetAvatarUrl();
		if (!string.IsNullOrEmpty(fBName))
		{
			getSocial.CurrentUser.SetDisplayName(fBName, delegate
			{
			}, delegate
			{
			});
		}
		if (!string.IsNullOrEmpty(avatarUrl))
		{
			getSocial.CurrentUser.SetAvatarUrl(avatarUrl, delegate
			{
			}, delegate
			{
			});
		}
	}

	public bool isUserLoggedInFacebook()
	{
		return ClassSingleton<FBSocialProvider>.Instance.IsLoggedIn();
	}

	public bool isUserLoggedInTwitter()
	{
		return MonoSingleton<TwitterHelper>.Instance.isUserLoggedIn();
	}

	/// <summary>
	/// Counts the GetSocial user as logged in once it is no longer anonymous.
	/// </summary>
	public bool isUserLoggedInGetSocial()
	{
		return !getSocial.CurrentUser.IsAnonymous;
	}

	/// <summary>
	/// Encodes the texture as PNG, which Unity allows only for readable textures, and posts it with
	/// the message as a GetSocial activity. Each callback is set to null after it runs, so it fires
	/// at most once.
	/// </summary>
	public void shareImageGetSocial(string message, Texture2D texture, Action success, Action fail)
	{
		byte[] pngBytes = texture.EncodeToPNG();
		getSocial.PostActivity(message, pngBytes, null, null, null, delegate(string data)
		{
			if (success != null)
			{
				success();
				success = null;
			}
		}, delegate
		{
			if (fail != null)
			{
				fail();
				fail = null;
			}
		});
	}

	public void shareImageFacebook(string message, Texture2D texture, Action success, Action fail)
	{
		// fail is passed for both of the provider's failure callbacks.
		ClassSingleton<FBSocialProvider>.Instance.UploadImage(texture.EncodeToPNG(), "screenshot", message, success, fail, fail);
	}

	public void shareImageTwitter(string message, Texture2D texture, Action success, Action fail)
	{
	}

	public void ShowGetSocialActivityView()
	{
		getSocial.CreateActivitiesView().SetTitle("Fancy Cats").Show();
	}

	public void ShowNotificationCenterView()
	{
		getSocial.CreateNotificationsView().Show();
	}

	public void ShowInviteFriendView()
	{
		getSocial.CreateSmartInviteView().Show();
	}
}
