using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries out the garden side of the special event: when a special mission is claimed it runs the
/// action row the mission names (show or hide a garden object, move the camera to a garden), and a
/// tap on the event object (MissionInput) shows the event's progress in the XmasPopup.
/// </summary>
public class ActionMission : MonoSingleton<ActionMission>
{
	[SerializeField]
	private XmasPopup popup;
	/// <summary>
	/// Garden objects an action may name; an object not listed is looked up by name in the scene.
	/// </summary>
	[SerializeField]
	private List<GameObject> targets = new List<GameObject>();

	private void Start()
	{
		// Objects changed by missions claimed in an earlier session get the same state again,
		// without moving the camera.
		MissionData data = MissionData.Instance;
		if (data == null || !data.IsLoadActionItem || data.SpecialMissionItems == null)
			return;
		for (int i = 0; i < data.SpecialMissionItems.Count; i++)
		{
			if (PlayerData.Current.MissionSpecialComplete.Contains(data.SpecialMissionItems[i].id))
				Apply(data.SpecialMissionItems[i].idAction, false);
		}
	}

	public void DoAction(int idAction)
	{
		Apply(idAction, true);
	}

	private void Apply(int idAction, bool moveCamera)
	{
		MissionData data = MissionData.Instance;
		if (data == null || !data.IsLoadActionItem)
			return;
		ActionItems action = data.ActionItems.Find(item => item.IdMission == idAction);
		if (action == null)
			return;
		GameObject target = targets.Find(obj => obj != null && obj.name == action.Target);
		if (target == null && !string.IsNullOrEmpty(action.Target))
			target = GameObject.Find(action.Target);
		if (target != null)
			target.SetActive(action.IsActiveGameObject);
		if (moveCamera && action.MoveToIdGarden >= 0)
			MonoSingleton<SimulationInstanceBehaviour>.Instance.MoveToGarden(action.MoveToIdGarden);
	}

	/// <summary>
	/// Shows how many of the event's special missions are claimed or skipped, out of all of them.
	/// Nothing shows when no special sheet is loaded.
	/// </summary>
	public void DoShowPopup()
	{
		MissionData data = MissionData.Instance;
		if (data == null || data.SpecialMissionItems == null || data.SpecialMissionItems.Count == 0)
			return;
		if (popup == null)
			popup = FindObjectOfType<XmasPopup>();
		if (popup == null)
			return;
		int done = data.SpecialMissionItems.FindAll(item => PlayerData.Current.MissionSpecialComplete.Contains(item.id)).Count;
		popup.Init(done, data.SpecialMissionItems.Count);
	}
}
