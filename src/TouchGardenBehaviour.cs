using UnityEngine;

/// <summary>
/// A tap on a garden's ground (GroundMove) leaves a touch mark of that garden there
/// (prefabs/simulation/touch/Touch&lt;garden&gt;, e.g. TouchFall for GardenFall) that free cats come
/// to look at (TouchEffectBehaviour).
/// </summary>
public class TouchGardenBehaviour : Singleton<TouchGardenBehaviour>
{
	public const string TOUCH_PREFAB = "prefabs/simulation/touch/Touch";
	public float lifeTime = 2f;

	public void OnTouch(string gardenId)
	{
		GameObject touch = AppManager.SafeInstantiate(TOUCH_PREFAB + gardenId);
		if (touch == null)
		{
			return;
		}

		Vector3 position = MonoSingleton<AppManager>.Instance.GetMouseWorldPosition(Camera.main);
		position.z = 0f;
		touch.transform.position = position;
		Destroy(touch, lifeTime);
	}
}
