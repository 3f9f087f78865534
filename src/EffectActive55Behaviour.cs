/*
 * A pooled sphere flies in world space toward one board object, with its trail tinted by a
 * material chosen by id. When it arrives, it starts the board's WaitToHitObject coroutine for the
 * target cell and immediately returns itself to the pool.
 */
using UnityEngine;

public class EffectActive55Behaviour : EffectBehaviour
{
	/// <summary>
	/// The target column and row are passed on to the hit coroutine when the sphere arrives.
	/// </summary>
	protected int mTargetCol;
	protected int mTargetRow;
    protected BoardObject target;
	protected Vector3 mDestination;
	protected TrailRenderer trail;
	protected Material[] materialArray;
	/// <summary>
	/// Travel speed in world units per second.
	/// </summary>
	protected float sphereMoveSpeed = 13.0f;

    public virtual void returnToPool()
    {
        EffectController.Instance.returnEffectActive55ToPool(this);
    }

	public override void Awake()
	{
        Init();
		materialArray = new Material[1];
        trail = GetComponent<TrailRenderer>();
		trail.sortingLayerName = "effect";
		trail.sortingOrder = -1;
	}

    public virtual void InitNew(BoardObject obj, int id, int col, int row, string skin)
    {
        if (!isInited)
        {
            Init();
            materialArray = new Material[1];
            trail = GetComponent<TrailRenderer>();
            trail.sortingLayerName = "effect";
            trail.sortingOrder = -1;
        }
        target = obj;
        // The destination is read once here, so later movement of the target is not followed.
        mDestination = obj.transform.position;
        mTargetCol = col;
        mTargetRow = row;
        materialArray[0] = GameInstanceBehaviour.Instance.materialList[id];
        trail.materials = materialArray;
        resetAnimation(false);
        setAnim("5_active_normal_" + skin, true, 0);
    }

    protected override void Update()
    {
        // This uses world position and smoothDeltaTime, unlike the local-space 54 sphere.
        transform.position = Vector3.MoveTowards(transform.position, mDestination, sphereMoveSpeed * Time.smoothDeltaTime);
        if (transform.position == mDestination)
        {
            // The coroutine runs on the board instance, so the hit goes on apart from this effect,
            // which goes back to the pool in the same frame.
            BoardBehaviours.Instance.StartCoroutine(
                BoardBehaviours.Instance.WaitToHitObject(target, mTargetCol, mTargetRow));
            returnToPool();
        }
    }
}
