/*
 * A pooled sphere flies in board-local space from a fusion's source cell to one target candy, with
 * its trail tinted by that candy's material. When it arrives, it plays a sound and spawns a
 * collect effect in baking mode, or a fish otherwise. It then makes the candy a power-4 candy,
 * hides itself and posts a collect event. The fusion that launched it polls isFinishMove and later
 * returns it to the pool.
 */
using UnityEngine;

public class EffectActive54Behaviour : EffectActive53Behaviour
{

    public override void Awake()
    {
        Init();
        materialArray = new Material[1];
        // Awake and InitNew both run this setup, so an instance whose Init has not yet run is
        // still prepared before use.
        trail = GetComponent<TrailRenderer>();
        trail.sortingLayerName = "effect";
        trail.sortingOrder = -1;
    }

    public override void InitNew(CandyBehaviour candy, int col, int row)
    {
        if (!isInited)
        {
            Init();
            materialArray = new Material[1];
            trail = GetComponent<TrailRenderer>();
            trail.sortingLayerName = "effect";
            trail.sortingOrder = -1;
        }
        mDestination = candy.transform.localPosition;
        mTargetCol = col;
        mTargetRow = row;
        // The trail material is looked up by the candy's mID, so that id must be a valid index
        // into materialList.
        materialArray[0] = GameInstanceBehaviour.Instance.materialList[candy.mID];
        // The whole array is assigned back because Unity applies renderer materials only through
        // the setter.
        trail.materials = materialArray;
        isFinishMove = false;
        mTargetCandy = candy;
        resetAnimation(false);
        setAnim("5_active_explode_" + candy.currentSkin, true, 0);
    }

    protected override void Update()
    {
        if (!isFinishMove)
        {
            // Local position is used because the sphere is parented under the board. The step is
            // sphereMoveSpeed units per second scaled by frame time.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestination, sphereMoveSpeed * Time.deltaTime);
            // Exact equality works because MoveTowards returns the destination itself once it is
            // within one step.
            if (transform.localPosition == mDestination)
            {
                Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_MATCH5_TURN_TO_SPECIAL);
                // In baking mode the candy is also sent to a collect target; a null target
                // transform means nothing is collected.
                if (GameModel.Instance.currentMode == GameMode.MODE_PLAY_BAKING)
                {
                    Transform tempTransform = BoardBehaviours.Instance.GetDestinatonCollectTransform(mTargetCandy.getCandyID());
                    if (tempTransform != null)
                    {
                        BoardBehaviours.Instance.generateCandyCollect(mTargetCandy.mID, mTargetCandy.mCol, mTargetCandy.mRow, mTargetCandy.isfish, tempTransform);
                    }
                }
                else if (mTargetCandy.isfish)
                {
                    BoardBehaviours.Instance.generateCandyFish(mTargetCandy.mID, mTargetCandy.mCol, mTargetCandy.mRow);
                    // Clearing the flag keeps the same fish from being spawned again for this
                    // candy.
                    mTargetCandy.isfish = false;
                }
                mTargetCandy.setPowerCandy(4);
                mTargetCandy.setComboParam();
                createReplaceEffect(mTargetCandy.mCol, mTargetCandy.mRow);
                // From here on Update does nothing more, and the owning fusion counts this sphere
                // as arrived.
                isFinishMove = true;
                // The sphere is only made transparent, not deactivated, and stays out of the pool
                // until its owner returns it.
                setAlpha(0f);
                // The payload joins id and power with a dot: mID 2 and mPow 4 give "2.4".
                EventDispatcher.Instance.PostEvent(EventID.OnCollect, mTargetCandy.mID + "." + mTargetCandy.mPow);
            }
        }
    }

    public override void returnToPool()
    {
        EffectController.Instance.returnEffectActive54ToPool(this);
    }
}
