/*
 * Acts as a short-lived photo snapshot. Each time the object is enabled, it gathers cat-tagged
 * objects entering its 2D trigger for 0.2 seconds. It then deactivates itself and posts an
 * OnTookPhoto event for each gathered cat according to that cat's state, and empties the list
 * after every shot.
 */
using UnityEngine;
using System.Collections.Generic;

public class TriggerMissionCamera : MonoBehaviour
{
    List<GameObject> games = new List<GameObject>();
    void ListTrigger()
    {
        for (int i = 0; i < games.Count; i++)
        {
                
            if (games[i].tag == "cat") {
                MeowBehaviour cat = games[i].GetComponent<MeowBehaviour>();

                switch (cat.meowState)
                {
                    case MeowState.Sleep:
                    EventDispatcher.Instance.PostEvent (EventID.OnTookPhoto, MissionValue.TookPhotoType.SleepingCat);
                    break;

                    case MeowState.Eating:
                    EventDispatcher.Instance.PostEvent (EventID.OnTookPhoto, MissionValue.TookPhotoType.EattingCat);
                    break;

                    case MeowState.Chase:
                    EventDispatcher.Instance.PostEvent (EventID.OnTookPhoto, MissionValue.TookPhotoType.ChasingCat);
                    break;

                    case MeowState.Starving:
                    EventDispatcher.Instance.PostEvent (EventID.OnTookPhoto, MissionValue.TookPhotoType.hungryCat);
                    break;

                    case MeowState.Talk:
                    EventDispatcher.Instance.PostEvent (EventID.OnTookPhoto, MissionValue.TookPhotoType.TalkingCat);
                    break;
                }

                // This is posted in addition to any state event, so a giant sleeping cat counts as
                // both SleepingCat and GiantCats.
                if (cat.underBigEffect)
                    EventDispatcher.Instance.PostEvent (EventID.OnTookPhoto, MissionValue.TookPhotoType.GiantCats);
            }
        }
        games.Clear();
    }

    void OnEnable()
    {
         // Invoke looks Disable up by name, so renaming that method stops the shot from being
         // reported.
         Invoke("Disable", 0.2f);
    }

    void Disable()
    {
        this.gameObject.SetActive(false);
        ListTrigger();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (this.gameObject.activeSelf) {
            if (col.gameObject.tag == "cat") {
                // A cat that enters, leaves and re-enters during the window is added, and
                // reported, twice.
                games.Add(col.gameObject);
            }
        }
    }
}
