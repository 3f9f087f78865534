using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One garden screen: its saved GardenInfo (mIndex is the global index into PlayerData.gardens),
/// its cats (meowList, made under meowHolder from the info's catList) and its bounds: the children
/// of bound give the left and right edge (x), the top (y) and the bottom, where the item panel
/// begins (world y).
/// </summary>
public class GardenBehaviour : MonoBehaviour
{
	public const string MEOW_PREFAB = "prefabs/ai/meow/Meow";

	public Transform bound;
	public Transform meowHolder;
	[HideInInspector] public int mIndex;
	[HideInInspector] public GardenInfo mInfo;
	[HideInInspector] public List<MeowBehaviour> meowList = new List<MeowBehaviour>();

	public int Capacity
	{
		get { return mInfo.capacity; }
		set { mInfo.capacity = value; }
	}

	void Awake()
	{
		// A garden laid out without bound markers gets them one camera wide and half a camera
		// high around its centre.
		float halfWidth = GameModel.Instance.CameraWidth / 2f;
		float quarterHeight = GameModel.Instance.CameraHeight / 4f;
		Vector3[] edges = { Vector3.left * halfWidth, Vector3.right * halfWidth, Vector3.up * quarterHeight, Vector3.down * quarterHeight };
		for (int i = bound.childCount; i < edges.Length; i++)
		{
			Transform edge = new GameObject("Bound" + i).transform;
			edge.SetParent(bound);
			edge.localPosition = edges[i];
		}
	}

	/// <summary>
	/// Shows the garden of info (index: its PlayerData.gardens index) with its cats, replacing
	/// any shown before.
	/// </summary>
	public void Init(int index, GardenInfo info)
	{
		mIndex = index;
		mInfo = info;
		foreach (MeowBehaviour meow in meowList)
		{
			if (meow != null)
			{
				Destroy(meow.gameObject);
			}
		}
		meowList.Clear();
		if (info.catList != null)
		{
			foreach (MeowProperties prop in info.catList.Values)
			{
				Spawn(prop, RandomPoint());
			}
		}
	}

	/// <summary>
	/// Puts a cat into this garden at position and into the garden's saved cats.
	/// </summary>
	public MeowBehaviour AddMeow(MeowProperties prop, Vector3 position)
	{
		prop.gardenIndex = mIndex;
		if (mInfo.catList == null)
		{
			mInfo.catList = new Dictionary<int, MeowProperties>();
		}
		mInfo.catList[prop.id] = prop;
		return Spawn(prop, position);
	}

	private MeowBehaviour Spawn(MeowProperties prop, Vector3 position)
	{
		// The copy is made switched off and given its properties first, so that its Awake (when it
		// is switched on) sets the cat up for its own breed.
		GameObject prefab = Resources.Load<GameObject>(MEOW_PREFAB);
		prefab.SetActive(false);
		GameObject cat = Instantiate(prefab);
		prefab.SetActive(true);
		cat.name = "Meow." + prop.id;
		cat.transform.SetParent(meowHolder);
		cat.transform.position = position;
		MeowBehaviour meow = cat.GetComponent<MeowBehaviour>();
		meow.meowProperties = prop;
		cat.SetActive(true);
		meow.LoadCatDataDelay(prop);
		meowList.Add(meow);
		return meow;
	}

	public void PauseAllMeow()
	{
		foreach (MeowBehaviour meow in meowList)
		{
			meow.Pause();
		}
	}

	public void ResumeAllMeow()
	{
		foreach (MeowBehaviour meow in meowList)
		{
			meow.GetStateMachine().ChangeState<MeowStandState>();
		}
	}

	/// <summary>
	/// A random point of the ground, half a unit in from the side edges.
	/// </summary>
	public Vector3 RandomPoint()
	{
		float left = bound.GetChild(0).position.x + 0.5f;
		float right = bound.GetChild(1).position.x - 0.5f;
		float top = bound.GetChild(2).position.y;
		float bottom = bound.GetChild(3).position.y;
		return new Vector3(Random.Range(left, right), Random.Range(bottom, top), 0f);
	}
}
