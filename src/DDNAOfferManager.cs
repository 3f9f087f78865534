/*
 * Requests a deltaDNA engagement for a named decision point, attaching player state as parameters,
 * and turns the reply into an offer dialog, a change to the simulation offer button, or a
 * not-available message on the passed dialog. Decision points fall into two groups: the event
 * group in the first list and the local group in the second. The timed offer currently running is
 * kept in GameConsts.TimeOffer, and used offer strings are kept in GameConsts.UsedLocalOffer.
 * CheckCurrentOffer picks which points to engage, and each reply goes from the EngageOffer
 * callback to CheckOfferCorrectness and then to ShowOneTimeOffer or ShowTimeOffer.
 */
using System;
using DeltaDNA;
using UnityEngine;
using System.Collections.Generic;

public class DDNAOfferManager
{
    /// <summary>
    /// Event group: IsCurrentOfferFinish lets a timed offer from these points be replaced at once
    /// by any point outside the local group.
    /// </summary>
    private List<string> _eventOfferDecisionPoints = new List<string>() { "OfferDecisionPoint", "OfferMatch3DecisionPoint" };

    /// <summary>
    /// Local group: a timed offer from these points blocks new timed offers until it ends, is
    /// bought or is marked used. The strings must match the switch labels in EngageOffer exactly,
    /// including "OfferOutOfMoveDesicionPoint".
    /// </summary>
    private List<string> _localOfferDecisionPoints = new List<string>() { "OfferLevelUpDecisionPoint", "OfferOutOfCatAngelDecisionPoint", "OfferOutOfMoveDesicionPoint", "OfferUnlockGardenDecisionPoint", "OfferMissionDecisionPoint" };

    /// <summary>
    /// Builds the engagement for decisionPoint and sends it; the reply is handled asynchronously in
    /// the callback. unlockedGardenName is read only by OfferUnlockGardenDecisionPoint. dialog may
    /// be null, and then failures show nothing to the player.
    /// </summary>
    public void EngageOffer(string decisionPoint, DialogDDNAOffer dialog, string unlockedGardenName = "")
    {
        // No engagement is requested until the first simulation tutorial has been shown.
        if (!PlayerData.Current.HaveShowFirstTimesSimulationTutorial)
        {
            return;
        }

        Engagement engagement = null;
        switch (decisionPoint)
        {
            case "OfferDecisionPoint":
                // Each cat parameter below is true when that skin is in the list returned by the
                // simulation.
                List<MeowSkin> unLockedSkin = MonoSingleton<SimulationInstanceBehaviour>.Instance.AllCatsInData();
                engagement = new Engagement(decisionPoint)
                    .AddParam("coinLeft", PlayerData.Current.coin)
                    .AddParam("fishLeft", PlayerData.Current.fish)
                    .AddParam("diamondLeft", PlayerData.Current.diamond)
                    .AddParam("levelInt", PlayerData.Current.Level)
                    .AddParam("redLeavesGarden", PlayerData.Current.gardens[1].isUnblock)
                    .AddParam("frozenBambooGarden", PlayerData.Current.gardens[2].isUnblock)
                    .AddParam("galaxyGarden", PlayerData.Current.gardens[3].isUnblock)
                    .AddParam("candyGarden", PlayerData.Current.gardens[4].isUnblock)
                    .AddParam("catBengal", unLockedSkin.Contains(MeowSkin.Bengal))
                    .AddParam("catTwoFace", unLockedSkin.Contains(MeowSkin.TwoFace))
                    .AddParam("catSphynx", unLockedSkin.Contains(MeowSkin.Sphynx))
                    .AddParam("catBirman", unLockedSkin.Contains(MeowSkin.Birman))
                    .AddParam("catLambkin", unLockedSkin.Contains(MeowSkin.Lambkin))
                    .AddParam("catSnowShoe", unLockedSkin.Contains(MeowSkin.SnowShoe))
                    .AddParam("catPallas", unLockedSkin.Contains(MeowSkin.Pallas))
                    .AddParam("catCymric", unLockedSkin.Contains(MeowSkin.Cymric))
                    .AddParam("catTonkinese", unLockedSkin.Contains(MeowSkin.Tonkinese))
                    .AddParam("catSiberian", unLockedSkin.Contains(MeowSkin.Siberian))
                    .AddParam("catOjosAzules", unLockedSkin.Contains(MeowSkin.OjosAzules))
                    .AddParam("catSomali", unLockedSkin.Contains(MeowSkin.Somali))
                    .AddParam("catSandCat", unLockedSkin.Contains(MeowSkin.SandCat))
                    .AddParam("catSerkirkRex", unLockedSkin.Contains(MeowSkin.SerkirkRex))
                    .AddParam("catTurkishVan", unLockedSkin.Contains(MeowSkin.TurkishVan));
                break;
            case "OfferMatch3DecisionPoint":
                engagement = new Engagement(decisionPoint)
                    .AddParam("catPawLeft", PlayerData.Current.powerupbreak)
                    .AddParam("catGallopLeft", PlayerData.Current.powerupclear)
                    .AddParam("catAngelLeft", PlayerData.Current.powerupdestroy);
                break;
            case "OfferLevelUpDecisionPoint":
                engagement = new Engagement(decisionPoint)
                    .AddParam("levelInt", PlayerData.Current.Level);
                break;
            case "OfferOutOfCatAngelDecisionPoint":
                engagement = new Engagement(decisionPoint)
                    .AddParam("levelInt", PlayerData.Current.Level)
                    .AddParam("diamondLeft", PlayerData.Current.diamond);
                break;
            case "OfferOutOfMoveDesicionPoint":

                engagement = new Engagement(decisionPoint)
                    .AddParam("catAngelLeft", PlayerData.Current.powerupdestroy)
                    .AddParam("catGallopLeft", PlayerData.Current.powerupclear)
                    .AddParam("catPawLeft", PlayerData.Current.powerupbreak)
                    .AddParam("levelInt", PlayerData.Current.Level);
                break;
            case "OfferUnlockGardenDecisionPoint":
                engagement = new Engagement(decisionPoint)
                    .AddParam("justUnlockedGarden", unlockedGardenName);
                break;
            case "OfferMissionDecisionPoint":
                // Slots with no active mission are sent as id -1 and time 0. For example, with two
                // active missions, mission3Id stays -1 and mission3Time stays 0.
                int mission1Id = -1;
                int mission2Id = -1;
                int mission3Id = -1;
                int mission1Time = 0;
                int mission2Time = 0;
                int mission3Time = 0;

                // Each slot is filled only when the list is long enough and that entry is not
                // null, so a null entry in slot 1 leaves slot 1 at -1 while slot 2 can still be
                // filled.
                if (MissionValue.currentMisionActive != null)
                {
                    if (MissionValue.currentMisionActive.Count >= 1 && MissionValue.currentMisionActive[0] != null)
                    {
                        mission1Id = MissionValue.currentMisionActive[0].id;
                        mission1Time = MissionValue.GetMissionTime(MissionValue.currentMisionActive[0]);
                    }
                    if (MissionValue.currentMisionActive.Count >= 2 && MissionValue.currentMisionActive[1] != null)
                    {
                        mission2Id = MissionValue.currentMisionActive[1].id;
                        mission2Time = MissionValue.GetMissionTime(MissionValue.currentMisionActive[1]);
                    }
                    if (MissionValue.currentMisionActive.Count >= 3 && MissionValue.currentMisionActive[2] != null)
                    {
                        mission3Id = MissionValue.currentMisionActive[2].id;
                        mission3Time = MissionValue.GetMissionTime(MissionValue.currentMisionActive[2]);
                    }
                }
                engagement = new Engagement(decisionPoint)
                    .AddParam("mision1Id", mission1Id)
                    .AddParam("mision1Time", mission1Time)
                    .AddParam("mision2Id", mission2Id)
                    .AddParam("mision2Time", mission2Time)
                    .AddParam("mision3Id", mission3Id)
                    .AddParam("mision3Time", mission3Time);
                break;
            default:
                break;
        }

        DDNA.Instance.RequestEngagement(engagement, delegate (Dictionary<string, object> response)
        {
            string imageURL = string.Empty;
            string offer = string.Empty;
            try
            {
                object isCachedResponseObject;
                // Any reply that holds the "isCachedResponse" key, whatever its value, is treated
                // as no offer.
                response.TryGetValue("isCachedResponse", out isCachedResponseObject);

                if (isCachedResponseObject != null)
                {
                    if (dialog)
                    {
                        dialog.ShowOfferNotAvailable();
                    }
                    return;
                }

                // A missing key throws, and a value of the wrong type turns into null that throws
                // when indexed. Exceptions from CheckOfferCorrectness and the methods below it
                // also land in the catch below.
                Dictionary<string, object> imageDictionary =
                  response["image"] as Dictionary<string, object>;
                imageURL = imageDictionary["url"] as string;

                Dictionary<string, object> parametersDictionary =
                  response["parameters"] as Dictionary<string, object>;
                offer = parametersDictionary["offerString"] as string;
                CheckOfferCorrectness(decisionPoint, imageURL, offer, dialog);
            }
            catch (System.Exception)
            {
                // Any failure reports not-available only when a dialog was passed; with no dialog
                // the failure is silent.
                if (dialog)
                {
                    dialog.ShowOfferNotAvailable();
                }
            }
        });
    }

    /// <summary>
    /// Reads the offer's fields through DialogDDNAOffer.DeSerializeOffer. A duration of zero or
    /// less makes it a one-time offer. A positive duration makes it a timed offer, shown only when
    /// IsCurrentOfferFinish says the stored timed offer no longer blocks it.
    /// </summary>
    private void CheckOfferCorrectness(string newDecisionPoint, string imageUrl, string offer, DialogDDNAOffer dialog = null)
    {
        string itemName, price, dateString;
        int duration;
        List<string> itemList;
        DialogDDNAOffer.DeSerializeOffer(offer, out itemName, out price, out dateString, out duration, out itemList);
        if (duration <= 0)
        {
            ShowOneTimeOffer(newDecisionPoint, imageUrl, offer);
        }
        else
        {
            // The new decision point is passed so that a running event offer blocks only a new
            // local offer.
            if (IsCurrentOfferFinish(newDecisionPoint))
            {
                ShowTimeOffer(newDecisionPoint, imageUrl, offer, dateString, duration, dialog);
            }
        }

    }


    /// <summary>
    /// After a level-up, only the level-up point is engaged, and the flag is cleared so the next
    /// call takes the other path. Otherwise an unfinished local timed offer only turns the offer
    /// button back on, with no request. In every other case both event points are engaged.
    /// </summary>
    public void CheckCurrentOffer()
    {
        if (GameConsts.IsJustLevelUp)
        {
            EngageOffer("OfferLevelUpDecisionPoint", null);
            GameConsts.IsJustLevelUp = false;
        }
        else
        {
            if (GameConsts.TimeOffer != null)
            {
                // IsCurrentOfferFinish can also mark the stored local offer as used and save it,
                // as a side effect of this check.
                if (IsLocalOffer(GameConsts.TimeOffer.DecisionPoint) && !IsCurrentOfferFinish())
                {
                    MonoSingleton<SimulationInstanceBehaviour>.Instance.offerButton.SetActive(true);
                }
                else
                {
                    EngageOffer("OfferDecisionPoint", null);
                    EngageOffer("OfferMatch3DecisionPoint", null);
                }
            }
            else
            {
                EngageOffer("OfferDecisionPoint", null);
                EngageOffer("OfferMatch3DecisionPoint", null);
            }
        }
    }

    /// <summary>
    /// Returns whether the stored timed offer no longer blocks a new one. With no stored offer it
    /// returns true. A local offer ends once it has expired, been bought or been marked used, and
    /// is then recorded in UsedLocalOffer and saved. An event offer blocks only a local
    /// newDecisionPoint while it is unexpired and unbought. For example, a running unbought event
    /// offer gives false for "OfferLevelUpDecisionPoint" and true for "OfferDecisionPoint".
    /// </summary>
    private bool IsCurrentOfferFinish(string newDecisionPoint = "")
    {
        if (GameConsts.TimeOffer == null)
        {
            return true;
        }
        if (IsLocalOffer(GameConsts.TimeOffer.DecisionPoint))
        {
            if (System.DateTime.UtcNow > GameConsts.TimeOffer.EndDate || GameConsts.UsedLocalOffer.Contains(GameConsts.TimeOffer.OfferString) || GameConsts.TimeOffer.IsBought)
            {
                // The string is added on every call that reaches here, including calls where the
                // string was already in the list.
                GameConsts.UsedLocalOffer.Add(GameConsts.TimeOffer.OfferString);
                GameUtils.SaveUsedOffer();
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (IsEvenOffer(GameConsts.TimeOffer.DecisionPoint))
        {
            if (IsLocalOffer(newDecisionPoint))
            {
                if (System.DateTime.UtcNow > GameConsts.TimeOffer.EndDate || GameConsts.TimeOffer.IsBought)
                {
                    return true;
                }
                return false;
            }
            return true;
        }
        // Stored offers from points in neither group never block.
        return true;

    }

    public bool IsLocalOffer(string decisionPoint)
    {
        return _localOfferDecisionPoints.Contains(decisionPoint);
    }


    public bool IsEvenOffer(string decisionPoint)
    {
        // True only for the two points in the event group.
        return _eventOfferDecisionPoints.Contains(decisionPoint);
    }

    private void ShowTimeOffer(string newDecisionPoint, string imageURL, string offer, string dateString, int duration, DialogDDNAOffer dialog)
    {
        // timeInfo[0] is read as the day, [1] as the month and [2] as the year. Fewer than three
        // parts, or text that is not a number, throws into EngageOffer's catch.
        string[] timeInfo = dateString.Split('/');
        DateTime startDate = new DateTime(Int32.Parse(timeInfo[2]), Int32.Parse(timeInfo[1]), Int32.Parse(timeInfo[0]));
        // The end date is the start date plus duration hours. For example, start 25/12 with 48
        // gives 27/12 00:00.
        DateTime endDate = startDate.Add(new TimeSpan(duration, 0, 0));

        // For an offer matching the stored one, the stored EndDate and IsBought decide the result,
        // not the endDate computed above.
        if (GameConsts.TimeOffer != null && GameConsts.TimeOffer.OfferString == offer)
        {
            GameConsts.IsOfferInMatch3Cached = false;
            // When the offer is still running and unbought, a passed dialog gets BuyOffer; without
            // a dialog, the offer button is shown.
            if ((GameConsts.TimeOffer.EndDate - DateTime.UtcNow).TotalSeconds > 0 && !GameConsts.TimeOffer.IsBought)
            {
                if (dialog)
                {
                    dialog.BuyOffer();
                }
                else
                {
                    MonoSingleton<SimulationInstanceBehaviour>.Instance.offerButton.SetActive(true);
                }
            }
            else
            {
                if (dialog)
                {
                    dialog.ShowOfferNotAvailable();
                }
                else
                {
                    MonoSingleton<SimulationInstanceBehaviour>.Instance.offerButton.SetActive(false);
                }
            }
        }
        else
        {
            // A different offer is dropped if its computed end has passed. Otherwise it opens the
            // engage dialog with the fourth argument true only for the Match3 and out-of-move
            // points. The last argument is false here, while ShowOneTimeOffer passes true.
            if (DateTime.UtcNow > endDate)
            {
                MonoSingleton<SimulationInstanceBehaviour>.Instance.offerButton.SetActive(false);
                GameConsts.IsOfferInMatch3Cached = false;
            }
            else
            {
                if (newDecisionPoint == "OfferMatch3DecisionPoint" || newDecisionPoint == "OfferOutOfMoveDesicionPoint")
                {
                    MonoSingleton<AppManager>.Instance.ShowDDNAEngageDialog(imageURL, newDecisionPoint, offer, true, false);
                }
                else
                {
                    MonoSingleton<AppManager>.Instance.ShowDDNAEngageDialog(imageURL, newDecisionPoint, offer, false, false);
                }
            }
        }
    }

    private void ShowOneTimeOffer(string newDecisionPoint, string imageURL, string offer)
    {
        // A one-time offer whose string is already in UsedLocalOffer is skipped without any
        // message.
        if (GameConsts.UsedLocalOffer.Contains(offer))
        {
            return;
        }
        // Here only the out-of-move point gets true as the fourth argument; ShowTimeOffer also
        // gives it to the Match3 point.
        if (newDecisionPoint == "OfferOutOfMoveDesicionPoint")
        {
            MonoSingleton<AppManager>.Instance.ShowDDNAEngageDialog(imageURL, newDecisionPoint, offer, true, true);
        }
        else
        {
            MonoSingleton<AppManager>.Instance.ShowDDNAEngageDialog(imageURL, newDecisionPoint, offer, false, true);
        }
    }
}
