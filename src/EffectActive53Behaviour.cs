using UnityEngine;

/// <summary>
/// Trail effect of the colour bomb + striped combo: it flies to one candy, turns it into a striped
/// piece (kind 2 or 3 at random) and stays hidden; the owning fusion then makes it explode the
/// candy and returns it to the pool.
/// </summary>
public class EffectActive53Behaviour : EffectActive55Behaviour
{
	[HideInInspector] public bool isFinishMove;
	protected CandyBehaviour mTargetCandy;

	public virtual void InitNew(CandyBehaviour candy, int col, int row)
	{
		if (!isInited)
		{
			Awake();
		}
		mDestination = candy.transform.localPosition;
		mTargetCol = col;
		mTargetRow = row;
		materialArray[0] = GameInstanceBehaviour.Instance.materialList[candy.mID];
		trail.materials = materialArray;
		isFinishMove = false;
		mTargetCandy = candy;
		resetAnimation(false);
		setAnim("5_active_striple_" + candy.currentSkin, true, 0);
	}

	protected override void Update()
	{
		if (isFinishMove)
		{
			return;
		}
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestination, sphereMoveSpeed * Time.deltaTime);
		if (transform.localPosition != mDestination)
		{
			return;
		}
		Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_MATCH5_TURN_TO_SPECIAL);
		// As for the 54 trail: the candy's fish (or, in baking mode, its collect goal) is sent off
		// before the candy turns special.
		if (GameModel.Instance.currentMode == GameMode.MODE_PLAY_BAKING)
		{
			Transform target = BoardBehaviours.Instance.GetDestinatonCollectTransform(mTargetCandy.getCandyID());
			if (target != null)
			{
				BoardBehaviours.Instance.generateCandyCollect(mTargetCandy.mID, mTargetCandy.mCol, mTargetCandy.mRow, mTargetCandy.isfish, target);
			}
		}
		else if (mTargetCandy.isfish)
		{
			BoardBehaviours.Instance.generateCandyFish(mTargetCandy.mID, mTargetCandy.mCol, mTargetCandy.mRow);
			mTargetCandy.isfish = false;
		}
		mTargetCandy.setPowerCandy(Random.Range(2, 4));
		mTargetCandy.setComboParam();
		createReplaceEffect(mTargetCandy.mCol, mTargetCandy.mRow);
		isFinishMove = true;
		setAlpha(0f);
		EventDispatcher.Instance.PostEvent(EventID.OnCollect, mTargetCandy.mID + "." + mTargetCandy.mPow);
	}

	/// <summary>
	/// A short puff where the candy changed; it removes itself after a second.
	/// </summary>
	protected void createReplaceEffect(int col, int row)
	{
		GameObject puff = (GameObject)Instantiate(Resources.Load("prefabs/puzzle/effect/replace"));
		puff.transform.SetParent(BoardBehaviours.Instance.transform, false);
		puff.transform.localPosition = BoardBehaviours.Instance.getBoardPositionWithColRow(col, row);
		Destroy(puff, 1f);
	}

	/// <summary>
	/// True once the target candy no longer waits for this effect: it exploded (and may already
	/// be reused from the pool) or it left the board.
	/// </summary>
	public bool IsTargetCandyExplode()
	{
		return mTargetCandy == null || !mTargetCandy.gameObject.activeInHierarchy || mTargetCandy.IsCandyComboParamChange()
			|| BoardBehaviours.Instance.getCandyScriptWithColRow(mTargetCandy.mCol, mTargetCandy.mRow) != mTargetCandy;
	}

	public void explode()
	{
		BoardBehaviours.Instance.explodeCandy(mTargetCandy, mTargetCandy.mID, mTargetCandy.mCol, mTargetCandy.mRow, 0);
	}

	public override void returnToPool()
	{
		EffectController.Instance.returnEffectActive53ToPool(this);
	}
}
