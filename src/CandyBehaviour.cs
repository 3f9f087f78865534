/*
 * Runs one candy piece on a match board as a per-frame state machine. InitGen, InitNormal or
 * InitFLying reset its grid data and pick a starting state, and Update then calls the handler
 * stored in actions for the current state. Board calls such as hit, cross, swap, explode, unify,
 * shuffle and block set a new target or state. The handlers move the transform toward
 * mDestinationPosition, drop the piece into empty cells below, and finally hand it back to a pool.
 * mCol and mRow change as soon as a move starts while the transform catches up over later frames,
 * and mPow picks the skin suffix each time switchState runs.
 */
using UnityEngine;
using System.Collections;
using System;

public class CandyBehaviour : BoardObject, IHitable, ICrossable, IDownable, ISwapable
{

	/// <summary>
	/// Values index the actions array, so they must stay numbered from zero without gaps;
	/// WAITEXPLODE and DISCONNECT get no handler in InitAction, so Update does nothing while the
	/// piece is in either.
	/// </summary>
	public enum State
	{
		FLYING,
		GEN, //sinh ra
		NORMAL, //trang thai binh thuong , co the di chuyen xuong duoi
		MOVEDOWN, //dang di chuyen xuong duoi
		LANDING, // chay animation cham dat
		CROSS, //di chuyen sang ngang o trang thai dac biet
		SWAP, //di chuyen khi swap
		WAITEXPLODE,
		EXPLODE,
		SPECIALDISAPPEAR,
		UNIFY,
		WAITUNIFY,
		KNOCKOUT,
		CATCHOUT,
		SHUFFLE,
		DISCONNECT
	}

	public State state;
	public float flyingSpeed;
	public float swapSpeed;
	public float downMax;
	public float downSpeed;
	public float downAceleration;
	public float crossSpeed;
	public float unifySpeed;
	public float catchoutSpeed;
	public float timeanimexplode;
	public float timeanimgiftlanding;
	public int mPow;
	public bool priority;
	public bool isfish;
	/// <summary>
	/// Movement target for the current state; most handlers compare it with localPosition, but the
	/// first shuffle phase and the catch-out curve work in world space.
	/// </summary>
	protected Vector3 mDestinationPosition;
	/// <summary>
	/// Handler table built by InitAction, one slot per State value.
	/// </summary>
	protected Action[] actions;
	protected BoardBehaviours BoardInstance;
	[HideInInspector] public bool reachShuffleDestination;
	[HideInInspector] public bool backToPositionAfterShuffle;
	/// <summary>
	/// Snapshots taken by setSelfParam and setComboParam, compared field by field in the two change
	/// checks below.
	/// </summary>
	private CandyParam mCurrentParam;
	private CandyParam mComboParam;
	[HideInInspector]public SpineAnimationBehaviour mBlocker;
	/// <summary>
	/// Current fall speed: starts at downSpeed, grows in updateDownSpeed and returns to downSpeed
	/// whenever a fall or shuffle leg ends.
	/// </summary>
	private float speed;
	/// <summary>
	/// Shared timer: a countdown for the flying delay and the explode animations, and a 0-to-1
	/// curve parameter during CATCHOUT.
	/// </summary>
	private float timecount;
	/// <summary>
	/// World y above which a flying piece is drawn fully transparent.
	/// </summary>
	private float visibleliney;
	private CurvePath curvePath;
	private bool isUnblocking;
	protected int tempRow;
    private bool isReturnToMission = false;

	public override bool IsInNormalState()
	{
		// LANDING counts as normal, so a piece still playing its landing clip is treated as
		// settled.
		return state == State.NORMAL || state == State.LANDING;
	}

	public override bool IsInWaitExplodeState()
	{
		return state == State.WAITEXPLODE;
	}

	public bool IsCandyPropertyChange()
	{
		// True when id, column, row or power differ from the last setSelfParam snapshot.
		if (mID != mCurrentParam.id || mCol != mCurrentParam.col || mRow != mCurrentParam.row || mPow != mCurrentParam.pow)
		{
			return true;
		}
		return false;
	}

	public bool IsCandyComboParamChange()
	{
		if (mID != mComboParam.id || mCol != mComboParam.col || mRow != mComboParam.row || mPow != mComboParam.pow)
		{
			return true;
		}
		return false;
	}

    public String getCurrentSkin()
    {
        return currentSkin;
    }

    public String getState()
    {
        return state.ToString();
    }

    //IHitable
    public void hit()
	{
		// Baking mode sends plain pieces to a collect point when the board has one for this id, and
		// knocks them off the board otherwise.
		if (GameModel.Instance.currentMode == GameMode.MODE_PLAY_BAKING)
		{
			bakingModeHit();
		}
		else
		{
			normalModeHit();
		}
	}

	private void normalModeHit()
	{
		// A blocked piece only loses its blocker on this hit; it neither explodes nor leaves the
		// board.
		if (isBlock)
		{
			unblock();
			return;
		}

		// Any power above 1 goes to the board's explosion logic, so a power of 1 is still handled
		// as a plain piece.
		if (mPow > 1)
		{
			BoardInstance.explodeCandy(this, mID, mCol, mRow, 0);
			return;
		}
		//normal candy
		BoardInstance.removeCandyFromList(this);
		if (isfish)
		{
			normalCatchOut();
		}
		else
		{
			if (GameUtils.randomPercent(50f))
			{
				knockouttoright();
			}
			else
			{
				knockouttoleft();
			}
		}

	}

	/// <summary>
	/// Same order of checks as normalModeHit; the collect point is looked up with getCandyID, so
	/// fish pieces use their own id rather than mID.
	/// </summary>
	private void bakingModeHit()
	{
		if (isBlock)
		{
			unblock();
		}else if(mPow > 1)
		{
			BoardInstance.explodeCandy(this, mID, mCol, mRow, 0);
		}
		else
		{
			BoardInstance.removeCandyFromList(this);
			Transform desTransform = BoardInstance.GetDestinatonCollectTransform(getCandyID());
			if (desTransform != null)
			{
				bakingCatchOut(desTransform);
			}
			else
			{
				if (GameUtils.randomPercent(50f))
				{
					knockouttoright();
				}
				else
				{
					knockouttoleft();
				}
			}
		}
	}

	//ICrossable

	public void cross(int col, int row, Vector3 crossposition)
	{
		// The board list has to move the entry before mCol and mRow are overwritten, since it is
		// given the old cell as well as the new one.
		BoardInstance.updateObjectInList(mCol, mRow, col, row);
		mCol = col;
		mRow = row;
		mDestinationPosition = crossposition;
		switchState(State.CROSS);
	}

	/// <summary>
	/// Every branch restarts the animation and picks a clip for the new state, then resetSkin
	/// reapplies the power or fish skin. Callers that assign state directly, such as swap, unify or
	/// shuffle, keep the current clip and skin.
	/// </summary>
	protected virtual void switchState(State newstate)
	{
		switch (newstate)
		{
			case State.FLYING:
				resetAnimation(true);
				setAnim("falling");
				break;
			case State.GEN:
				resetAnimation(true);
				setAnim("falling");
				break;
			case State.NORMAL:
				resetAnimation(true);
				setAnim("normal", true);
				break;
			case State.EXPLODE:
				resetAnimation(true);
				setAnim("disappear_normal");
				break;
			case State.SPECIALDISAPPEAR:
				resetAnimation(true);
				setAnim("disappear_special");
				break;
			case State.MOVEDOWN:
				resetAnimation(true);
				setAnim("falling", true);
				break;
			case State.CROSS:
				resetAnimation(true);
				setAnim("falling", true);
				break;
			case State.LANDING:
				resetAnimation(true);
				setAnim("landing");
				break;
			case State.CATCHOUT:
				resetAnimation(true);
				setAnim("fly", true);
				break;
			default:
				resetAnimation(true);
				setAnim("normal", true);
				break;
		}
		resetSkin();
		state = newstate;
	}

	public void setSelfParam()
	{
		mCurrentParam = new CandyParam(mID, mCol, mRow, mPow);
	}

	public void setComboParam()
	{
		mComboParam = new CandyParam(mID, mCol, mRow, mPow);
	}

	//ISwapable

	public void swap(int col, int row, Vector3 swapposition)
	{
		// Unlike cross and down, this does not call updateObjectInList; only the piece's own
		// coordinates and target change.
		mCol = col;
		mRow = row;
		mDestinationPosition = swapposition;
		state = State.SWAP;
	}

	protected virtual void down(int col, int row, Vector3 downposition)
	{
		//update behavoir data
		BoardInstance.updateObjectInList(mCol, mRow, col, row);
		mCol = col;
		mRow = row;
		mDestinationPosition = downposition;
		//state change
		switchState(State.MOVEDOWN);
	}

	public override void waitExplode()
	{
		state = State.WAITEXPLODE;
	}

	public void explode()
	{
		// updateExplodeState counts this down and returns the piece to the board pool once it
		// drops below zero.
		timecount = timeanimexplode;
		switchState(State.EXPLODE);
	}

	public void disappearSpecial()
	{
		timecount = timeanimexplode;
		switchState(State.SPECIALDISAPPEAR);
	}

	public void knockouttoright()
	{
		// A sorting order of 100 draws the flying piece above the other board pieces.
		changeSortingOrder(100);
		Vector2 knockForce = Vector2.zero;
		// Both components are drawn from 300 to 500, so the piece always goes up and to the right;
		// knockouttoleft only negates x.
		knockForce.x = UnityEngine.Random.Range(300f, 500f);
		knockForce.y = UnityEngine.Random.Range(300f, 500f);
		knockout(knockForce);
	}

	public void knockouttoleft()
	{
		changeSortingOrder(100);
		Vector2 knockForce = Vector2.zero;
		knockForce.x = -UnityEngine.Random.Range(300f, 500f);
		knockForce.y = UnityEngine.Random.Range(300f, 500f);
		knockout(knockForce);
	}

	private void knockout(Vector2 knockForce)
	{
		// Turning off isKinematic hands the piece to 2D physics; updateKnockOutState pools it once
		// it falls out of view.
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		body.isKinematic = false;
		body.AddForce(knockForce);
        UpdateMission(mID, mPow);
        switchState(State.KNOCKOUT);
	}

	public void unify(Vector3 position)
	{
		// updateUnifyState moves the piece here and pools it on arrival; the animation and skin
		// stay as they were.
		mDestinationPosition = position;
		state = State.UNIFY;
	}

	public void waitunifyspecial()
	{
		// Plays the special disappear clip without starting a timer; updateWaitUnifyState only
		// hides the piece when the clip ends and never pools it.
		resetAnimation(true);
		setAnim("disappear_special");
		resetSkin();
		state = State.WAITUNIFY;
	}

	public void waitunifynormal()
	{
		resetAnimation(true);
		setAnim("disappear_normal");
		resetSkin();
		state = State.WAITUNIFY;
	}

	public void reveal(int specialpow)
	{
		// Power is set before switchState so that resetSkin picks the matching power skin.
		mPow = specialpow;
		switchState(State.NORMAL);

        UpdateSpecialItemMission(mID, mPow);
    }
    

    public void normalCatchOut()
	{
		BoardInstance.collectReward (1);
		changeSortingOrder(102);
		// The target is in world space, matching the world-space moves in updateCatchOutState;
		// timecount restarts at 0 as the curve parameter.
		mDestinationPosition = MonoSingleton<GameInstanceBehaviour>.Instance.fishTransform.position;
		timecount = 0;
		curvePath.setPoint2 (transform.position, mDestinationPosition);
		ParticleSystem particle = GetComponentInChildren<ParticleSystem> ();
        SetParticleColor (particle);
        particle.Play ();
        UpdateMission(mID, mPow);
        switchState(State.CATCHOUT);
	}

    private void SetParticleColor(ParticleSystem particle)
    {
        ParticleSystem.MainModule main = particle.main;
        // One tint for each id from 0 to 5; any other id, including the -1 given to colour bombs,
        // gets white.
        switch (mID)
        {
            case 0:
                main.startColor = new ParticleSystem.MinMaxGradient (GameUtils.ConvertHexToColor("00c0ff"));
                break;
            case 1:
                main.startColor = new ParticleSystem.MinMaxGradient (GameUtils.ConvertHexToColor("00e201"));
                break;
            case 2:
                main.startColor = new ParticleSystem.MinMaxGradient (GameUtils.ConvertHexToColor("ff7500"));
                break;
            case 3:
                main.startColor = new ParticleSystem.MinMaxGradient (GameUtils.ConvertHexToColor("fd2d56"));
                break;
            case 4:
                main.startColor = new ParticleSystem.MinMaxGradient (GameUtils.ConvertHexToColor("ffa6b8"));
                break;
            case 5:
                main.startColor = new ParticleSystem.MinMaxGradient (GameUtils.ConvertHexToColor("ffce00"));
                break;
            default:
                main.startColor = new ParticleSystem.MinMaxGradient (Color.white);
                break;
        }
    }

    public int getCandyID(){
        // Fish pieces report 13 whatever their mID is, and that value is used for collect points
        // and rewards in baking mode.
        if (isfish)
        {
            return 13;
        }
        return mID;
    }
    public void bakingCatchOut(Transform desTransform)
	{
        // The reward id matches getCandyID. Unlike normalCatchOut, no mission event is posted and
        // the curve is built with setPoint.
        if (isfish)
        {
            BoardInstance.collectReward(13);
        }   
        else
        {
            BoardInstance.collectReward(mID);
        }
        changeSortingOrder(102);
        mDestinationPosition = desTransform.position;
		timecount = 0;
		curvePath.setPoint (transform.position, mDestinationPosition);
		ParticleSystem particle = GetComponentInChildren<ParticleSystem> ();
        SetParticleColor(particle);
        particle.Play ();
        switchState(State.CATCHOUT);
	}

    public override void hint(string animname)
    {
        // Loops the named clip without changing state, so the next switchState or normalize
        // replaces it.
        resetAnimation(true);
        setAnim(animname, true);
        resetSkin();
    }

    public override void normalize()
	{
		setAnim("normal", true);
		resetAnimation(true);
		resetSkin();
	}


    //shuffle
    public void shuffle(int newcol, int newrow, Vector3 des)
	{
		// Clearing both flags restarts updateShuffleState at its first, world-space phase; the
		// board list is not updated here.
		mDestinationPosition = des;
		mCol = newcol;
		mRow = newrow;
		reachShuffleDestination = false;
		backToPositionAfterShuffle = false;
		state = State.SHUFFLE;
	}

	public void backToPosition(Vector3 localposition)
	{
		// The second phase only runs once reachShuffleDestination is true, because this call
		// leaves that flag alone.
		mDestinationPosition = localposition;
		backToPositionAfterShuffle = true;
		state = State.SHUFFLE;
	}

	public void block(SpineAnimationBehaviour bento)
	{
		isBlock = true;
		// Clearing isUnblocking lets the next unblock call start the break animation.
		isUnblocking = false;
		mBlocker = bento;
	}

	public void unblock()
	{
		// isBlock stays true until the coroutine finishes, so further hits keep coming here and
		// updateNormalState keeps the piece from falling meanwhile.
		if (isUnblocking)
		{
			return;
		}
		Singleton<SoundController>.Instance.playSound(GameConsts.DEFAULT_SOUND_BENTO_HIT);
		mBlocker.setAnim("Bento_break", false);
		StartCoroutine(destroyBlockAnimProcess(mBlocker));
		BoardBehaviours.Instance.removeBoardObjectFromCross(this);
	}

	IEnumerator destroyBlockAnimProcess(SpineAnimationBehaviour blocker)
	{
		// Waits one frame at a time for the break clip to end; a destroyed blocker ends the wait
		// at once.
		while (blocker != null && !blocker.IsEndOfAnimation())
		{
			yield return null;
		}
		isBlock = false;
		isUnblocking = true;
		if (blocker != null)
		{
			Destroy(blocker.gameObject);
		}
	}

	//update behaviour

	protected void updateDownSpeed()
	{
		// Speed can pass downMax by one step before the next frame clamps it. For example, downMax
		// 10, speed 9.8 and a 0.5 step give 10.3 for one frame, then 10.
		if (speed < downMax)
		{
			speed += downAceleration * Time.smoothDeltaTime;
		}
		else
		{
			speed = downMax;
		}
	}
    //helper
    public void setSkinName(String skin)
    {
        currentSkin = skin;
    }

    /// <summary>
    /// Power 5 turns the piece into a colour bomb with mID -1, and 4, 2 and 3 add a suffix to
    /// currentSkin. Any other value keeps the skin but still sets mPow.
    /// </summary>
    public void setPowerCandy(int type)
	{
		mPow = type;
		switch (type)
		{
			case 5:
				mID = -1;
				setSkin("colorbomb");
				break;
			case 4:
				setSkin(currentSkin + "_cov");
				break;
			case 2:
				setSkin(currentSkin + "_hor");
				break;
			case 3:
				setSkin(currentSkin + "_ver");
				break;
		}

		skeletonAnimation.Skeleton.SetToSetupPose();
		// Tutorial type 2 for colour bomb, 1 for power 4, 0 for line powers; unlike resetSkin, -1
		// is passed on as well.
		int typeTut = -1;
		if (type == 5)
		{
			typeTut = 2;
		}else if (type == 4)
		{
			typeTut = 1;
		}else if (type == 2 || type == 3)
		{
			typeTut = 0;
		}
		GameModel.ReCheckTimesShowImageTutorial(typeTut);
	}

	private void resetSkin()
	{
		// Each suffix is added to currentSkin, which only Init and setSkinName change, so suffixes
		// never stack; a power skin takes precedence over the fish skin.
		if (mPow == 5)
		{
			setSkin("colorbomb");
		}
		else if (mPow == 4)
		{
			setSkin(currentSkin + "_cov");
		}
		else if (mPow == 2)
		{
			setSkin(currentSkin + "_hor");
		}
		else if (mPow == 3)
		{
			setSkin(currentSkin + "_ver");
		}
        else if (isfish)
        {
            setSkin(currentSkin + "_fish");
        }
        else
		{
			setSkin(currentSkin);
		}

		skeletonAnimation.Skeleton.SetToSetupPose();
		int typeTut = -1;
		if (mPow == 5)
		{
			typeTut = 2;
		}
		else if (mPow == 4)
		{
			typeTut = 1;
		}
		else if (mPow == 2 || mPow == 3)
		{
			typeTut = 0;
		}
		if (typeTut != -1)
		{
			GameModel.ReCheckTimesShowImageTutorial(typeTut);
		}
	}

	//behaviour state
	protected virtual void InitAction()
	{
		// Called only on first Init, so the table is shared by every later reuse of this object.
		Array states = Enum.GetValues(typeof(State));
		actions = new Action[states.Length];
		foreach (State state in states)
		{
			switch (state)
			{
				case State.FLYING:
					actions[(int)state] = updateFlyingState;
					break;
				case State.GEN:
					actions[(int)state] = updateGenState;
					break;
				case State.NORMAL:
					actions[(int)state] = updateNormalState;
					break;
				case State.MOVEDOWN:
					actions[(int)state] = updateMoveDownState;
					break;
				case State.LANDING:
					actions[(int)state] = updateLandingState;
					break;
				case State.CROSS:
					actions[(int)state] = updateCrossState;
					break;
				case State.SWAP:
					actions[(int)state] = updateSwapState;
					break;
				case State.EXPLODE:
					actions[(int)state] = updateExplodeState;
					break;
				case State.SPECIALDISAPPEAR:
					actions[(int)state] = updateDisappearSpecialState;
					break;
				case State.UNIFY:
					actions[(int)state] = updateUnifyState;
					break;
				case State.WAITUNIFY:
					actions[(int)state] = updateWaitUnifyState;
					break;
				case State.KNOCKOUT:
					actions[(int)state] = updateKnockOutState;
					break;
				case State.CATCHOUT:
					actions[(int)state] = updateCatchOutState;
					break;
				case State.SHUFFLE:
					actions[(int)state] = updateShuffleState;
					break;
			}
		}
	}

	protected virtual void Init(int id, int col, int row, string skin)
	{
		// The one-time setup runs only while isInited is false; the fields below are reset on
		// every call, so a reused object does not keep old power, block or fish flags.
		if (!isInited)
		{
			base.Init();
			InitAction();
			BoardInstance = BoardBehaviours.Instance;
            curvePath = new CurvePath();
		}
		mID = id;
		mCol = col;
		mRow = row;
		mPow = 0;
		priority = false;
		isBlock = false;
		isfish = false;
		currentSkin = skin;
		speed = downSpeed;
		reachShuffleDestination = false;
	}

	public void InitGen(int id, int col, int row, string skin, Vector3 candyposition, bool fish)
	{
		Init(id, col, row, skin);
		// Set after Init because Init clears isfish.
		isfish = fish;
		mDestinationPosition = candyposition;
		switchState(State.GEN);
	}

	public void InitNormal(int id, int col, int row, string skin, bool fish)
	{
		Init(id, col, row, skin);
        isfish = fish;
		switchState(State.NORMAL);
	}

	public void InitFLying(int id, int col, int row, string skin, Vector3 candyposition, float timedelay, float liney)
	{
		Init(id, col, row, skin);
		mDestinationPosition = candyposition;
		timecount = timedelay;
		visibleliney = liney;
		switchState(State.FLYING);
	}

	protected virtual void Update()
	{
		if (!isPauseGame)
		{
			// Indexed by the state value; null slots make this a no-op.
			Action action = actions[(int)state];
			if (action != null)
			{
				action();
			}
		}
	}

	//behaviour
	private void updateFlyingState()
	{
		// The piece waits out the delay in place, then stays invisible until it drops below
		// visibleliney. Since MoveTowards never overshoots, the exact equality check is reached.
		timecount -= Time.deltaTime;
		if (timecount > 0)
		{
			return;
		}
		if (transform.position.y > visibleliney)
			setAlpha(0);
		else
			setAlpha(1);
		if (transform.localPosition != mDestinationPosition)
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, flyingSpeed * Time.smoothDeltaTime);
		}
		else
		{
			switchState(State.LANDING);
		}
	}


	/// <summary>
	/// Skips holes straight down and returns the first empty row, -1 when the first non-hole cell
	/// is occupied, or -2 when holes reach the bottom. Example: called with row 4, a hole at 4 and
	/// an empty cell at 5 gives 5.
	/// </summary>
	private Int32 getAvailableRowBelow(int belowcol, int belowrow)
	{

		if (BoardInstance.IsBoardHaveHoleAtColRow(belowcol, belowrow))
		{
			if (belowrow >= BoardInstance.boardRow - 1)
				return -2;
			return getAvailableRowBelow(belowcol, belowrow + 1);
		}
		else if (BoardInstance.IsCandyNullAtColRow(belowcol, belowrow))
		{
			return belowrow;
		}
		else
		{
			return -1;
		}
	}

	private Int32 getRowCandyCanMoveDown()
	{
		// A piece on the last row has nothing below it.
		if (mRow == BoardInstance.boardRow - 1)
			return -2;
		return getAvailableRowBelow(mCol, mRow + 1);

	}

	private void updateGenState()
	{
		if (transform.localPosition != mDestinationPosition)
		{
			updateDownSpeed();
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, speed * Time.smoothDeltaTime);
		}
		else
		{
			speed = downSpeed;
			switchState(State.LANDING);
		}
		// Checked every frame, so a cell that empties below can send the piece into MOVEDOWN
		// before it reaches its spawn target.
		updateNormalState();
	}

	private void updateNormalState()
	{
		if (!isBlock)
		{
			tempRow = getRowCandyCanMoveDown();
			if (tempRow > -1)
			{
				down(mCol, tempRow, BoardInstance.getBoardPositionWithColRow(mCol, tempRow));
			}
		}
	}

	//LAND//DOWN

	private void updateMoveDownState()
	{
		if (transform.localPosition != mDestinationPosition)
		{
			updateDownSpeed();
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, speed * Time.smoothDeltaTime);
		}
		else
		{
			//play sound
			Singleton<SoundController>.Instance.playSoundCandyDrop();

			// On arrival the piece chains straight into the next fall without resetting speed, so
			// long drops keep accelerating; the drop sound plays at each arrival.
			tempRow = getRowCandyCanMoveDown();
			if (tempRow > -1)
			{
				down(mCol, tempRow, BoardInstance.getBoardPositionWithColRow(mCol, tempRow));
			}
			else
			{
				speed = downSpeed;
				switchState(State.LANDING);
				// Returning here skips updateNormalState on the frame the piece lands.
				return;
			}
		}
		// While moving, mRow already names the target cell, so this can push the target further
		// down when more cells below empty.
		updateNormalState();
	}


	private void updateLandingState()
	{
		// The landing clip ends in NORMAL, but the check below can send the piece falling again
		// first.
		if (IsEndOfAnimation())
		{
			switchState(State.NORMAL);
		}
		updateNormalState();
	}

	//Cross--

	private void updateCrossState()
	{
		if (transform.localPosition != mDestinationPosition)
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, crossSpeed * Time.smoothDeltaTime);
		}
		else
		{
			Singleton<SoundController>.Instance.playSoundCandyDrop();
			switchState(State.NORMAL);
		}
	}

	//Swap--

	private void updateSwapState()
	{
		if (transform.localPosition != mDestinationPosition)
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, swapSpeed * Time.smoothDeltaTime);
		}
		else
		{
			switchState(State.NORMAL);
		}
	}

	//----Explode


	private void updateExplodeState()
	{
		timecount -= Time.deltaTime;
		if (timecount < 0)
		{
			// DISCONNECT has no handler, so no further update runs after the board pool takes the
			// piece.
			state = State.DISCONNECT;
			//set disconnect
			BoardBehaviours.Instance.returnToPool(this);
		}
	}

	private void updateDisappearSpecialState()
	{
		timecount -= Time.deltaTime;
		if (timecount < 0)
		{
			state = State.DISCONNECT;
			//set disconnect
			BoardBehaviours.Instance.returnToPool(this);
		}
	}

	private void updateUnifyState()
	{
		// Moving before the comparison lets the piece pool on the same frame it arrives.
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, unifySpeed * Time.smoothDeltaTime);
		if (transform.localPosition == mDestinationPosition)
		{
			state = State.DISCONNECT;
			//set disconnect
			BoardBehaviours.Instance.returnToPool(this);
		}
	}

	private void updateWaitUnifyState()
	{
		if (IsEndOfAnimation())
			setAlpha(0f);
	}

    private void OnEnable()
    {
        isReturnToMission = false;
    }

	//knock out
    private void updateKnockOutState()
	{
		// The bottom test uses -orthographicSize, which is the view's lower edge only when the
		// main camera is centred at y 0; sorting and kinematic mode are restored before
		// PoolController takes the piece.
		timecount -= Time.smoothDeltaTime;
		if (timecount < 0)
		{
			if (transform.position.y < -Camera.main.orthographicSize)
			{
				changeSortingOrder(0);
				GetComponent<Rigidbody2D>().isKinematic = true;
				PoolController.Instance.returnToPool(this);
			}
		}
	}

	private void updateCatchOutState()
	{
		// Frame times add up to seconds, so the curve is followed for about one second from
		// timecount 0 to 1.
		timecount += Time.smoothDeltaTime;
		if (timecount >= 1)
		{
			changeSortingOrder(0);
			BoardInstance.updateRewardText();
			StartCoroutine(WaitParticle());
			return;
		}
		//update fish rotation
		Vector3 newposition = curvePath.CalculateBezierPoint (timecount);
		// Outside baking mode, the piece turns to face its direction of travel. The -90 makes the
		// sprite's up axis point along that path.
		if (GameModel.Instance.currentMode != GameMode.MODE_PLAY_BAKING)
		{
			Vector3 direction = newposition - transform.position;
			float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
			transform.localRotation = Quaternion.Euler(0, 0, angle -90);
		}
		transform.position = newposition;
	}

	IEnumerator WaitParticle()
	{
		// The rotation from the flight is cleared and the mesh is hidden while the stopped
		// particles get half a second; the mesh is turned back on before pooling so the reused
		// piece is visible.
		transform.localRotation = Quaternion.Euler(0,0,0);
		GetComponent<MeshRenderer>().enabled = false;
		ParticleSystem particle = GetComponentInChildren<ParticleSystem>();
		particle.Stop();
		yield return new WaitForSeconds(0.5f);
		GetComponent<MeshRenderer>().enabled = true;
		PoolController.Instance.returnToPool(this);
	}

	private void updateShuffleState()
	{
		if (!reachShuffleDestination)
		{
			updateDownSpeed();
			// The outbound leg compares world positions and the return leg local ones; speed
			// resets to downSpeed at the end of each.
			transform.position = Vector3.MoveTowards(transform.position, mDestinationPosition, speed * Time.smoothDeltaTime);
			if (transform.position == mDestinationPosition)
			{
				speed = downSpeed;
				reachShuffleDestination = true;
			}
		}
		else if (backToPositionAfterShuffle)
		{
			updateDownSpeed();
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, speed * Time.smoothDeltaTime);
			if (transform.localPosition == mDestinationPosition)
			{
				speed = downSpeed;
				// Set directly, so the shuffle ends without the NORMAL clip or a skin reset.
				state = State.NORMAL;
			}
		}
	}

    private void UpdateMission(int mID, int mPow = 0)
    {
        // Baking mode reports collections through collectReward instead of mission events.
        if (GameModel.Instance.currentMode == GameMode.MODE_PLAY_BAKING) return;
        // Only pieces with power 0 or 1 post; id 2 at power 0 sends "2.0". The parameters shadow
        // the fields of the same names.
        if (mPow < 2)
            EventDispatcher.Instance.PostEvent(EventID.OnCollect, mID + "." + mPow);
    }

    private void UpdateSpecialItemMission(int mID, int mPow)
    {
        if (GameModel.Instance.currentMode == GameMode.MODE_PLAY_BAKING) return;
        // Only powered pieces post, so reveal(3) on id 1 sends "1.3".
        if (mPow > 0)
            EventDispatcher.Instance.PostEvent(EventID.OnCollect, mID + "." + mPow);
    }
}
