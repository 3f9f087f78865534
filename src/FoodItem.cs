/*
 * Base for food items that a cat sets off by entering their trigger.
 */
using UnityEngine;

public abstract class FoodItem : MonoBehaviour {

	#region references
	public Sprite spriteItem;
    public SpriteRenderer roundingSpriteRenderer;
    #endregion

    #region properties
    protected Quaternion noRotation = Quaternion.Euler(0,0,0);

    #endregion

    #region initialization
    protected virtual void Start () {
	}
    #endregion
    #region methods

    /// <summary>
    /// The base effect stops the cat's pending find coroutine and switches the cat's current target
    /// to the stand state. The target must carry a MeowBehaviour.
    /// </summary>
    public virtual void foodItemEffect(MeowBehaviour context)
    {
		// remove find corotine
		if (context.findAnotherCorotine != null) {
			context.StopCoroutine(context.findAnotherCorotine);
		}

		Transform targetCat = context.target;

		if (targetCat != null) {
			targetCat.GetComponent<MeowBehaviour>().GetStateMachine().ChangeState<MeowStandState>();
		}
	}

	void OnTriggerEnter2D(Collider2D other)
    {
		if (other.tag == "cat") {
			foodItemEffect(other.GetComponent<MeowBehaviour>());
		}
	}

	/// <summary>
	/// Attaches an already created effect object to the cat at a local offset. It then resets the
	/// world rotation to identity so the effect stays upright whichever way the cat is turned.
	/// </summary>
	protected void addEffectTo(ref MeowBehaviour cat, ref GameObject effect, Vector2 position)
	{
        effect.SetActive(true);
		effect.transform.SetParent(cat.transform);
		effect.transform.localPosition = position;
		effect.transform.rotation = noRotation;
	}
	#endregion

}
