/*
 * Turns a falling drop piece into a jam jar on a baking board. On landing it plays a DOTween hop,
 * and only after the hop ends does it check for room below. With no room left, it collects once
 * and flies along a curve to the board's collect target for its id, or to gift1Transform when none
 * is given. At the end of the flight the sprite is hidden, the particles are stopped and the
 * object is destroyed half a second later. switchState here only records the state and, for
 * LANDING, starts the hop.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System;

public class JamjarBehaviour : DropBehaviour {
	
	private CurvePath curvePath;
	private float timeCount;
	private bool _isPlayDropAnim;
	private bool _isCatchOut = false;
	private bool isFirstLanding;

	protected override void free(){
		// _isCatchOut makes the collection run only once, even if free is called again.
		if (!_isCatchOut){
			
			_isCatchOut = true;

			// The board must be a BoardBakingBehaviour; the target transform is read before the
			// reward is collected.
			BoardBakingBehaviour bakingBoard = (BoardBakingBehaviour)BoardInstance;
			Transform gift1Trans = bakingBoard.GetDestinatonCollectTransform(mID);

			bakingBoard.collectReward(mID);
			bakingBoard.setObjectInList (null, mCol, mRow);
			MonoSingleton<GameInstanceBehaviour>.Instance.switchToRunState ();

			if (gift1Trans != null) {
				catchOut (gift1Trans.position);
			} else {
				catchOut (MonoSingleton<GameInstanceBehaviour>.Instance.gift1Transform.position);
			}
		}
	}
		

	protected override void switchState (State newstate)
	{
		state = newstate;
		switch (newstate) {
		case State.LANDING:
			StartCoroutine(DoJamjarDropAnim());
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Hops in place twice, 0.2 high, over 0.8 s; the wait matches the tween, so _isPlayDropAnim
	/// covers the whole hop.
	/// </summary>
	private IEnumerator DoJamjarDropAnim(){
		_isPlayDropAnim = true;
		transform.DOJump(transform.position, 0.2f, 2, 0.8f);
		yield return new WaitForSeconds(0.8f);
		_isPlayDropAnim = false;
	}

	private void catchOut(Vector3 des) {
		Singleton<SoundController>.Instance.playSound ((int)SNDConfig.IDs.SOUND_FLY_TO_PENCIL);
		curvePath = new CurvePath ();
		curvePath.setPoint (transform.position, des);
		// Drops the sprite to sorting order 1 and starts the child particles for the flight.
		GetComponent<SpriteRenderer> ().sortingOrder = 1;
		ParticleSystem particle = GetComponentInChildren<ParticleSystem> ();
		particle.Play();
		timeCount = 0;
		switchState(State.CATCHOUT);	
	}


	protected override void InitAction(){
		System.Array values = System.Enum.GetValues(typeof(State));
		this.actions = new System.Action[values.Length];
		foreach (State state in values) {
			switch(state) {
			case State.FLYING:
				this.actions[(int)state] = updateFlyingState;
				break;
			case State.GEN:
				this.actions[(int)state] = updateGenState;
				break;
			case State.NORMAL:
				this.actions[(int)state] = updateNormalState;
				break;
			case State.MOVEDOWN:
				this.actions[(int)state] = updateMoveDownState;
				break;
			case State.LANDING:
				this.actions[(int)state] = updateLandingState;
				break;
			case State.CROSS:
				this.actions[(int)state] = updateCrossState;
				break;
			case State.SWAP:
				this.actions[(int)state] = updateSwapState;
				break;
			case State.CATCHOUT:
				this.actions[(int)state] = updateCatchOutState;
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Pieces created directly on the board start in NORMAL; otherwise the state is left for the
	/// caller to set.
	/// </summary>
	public void Init(int id, int col, int row, bool isGenInBoard){
		InitAction();
		BoardInstance = BoardBehaviours.Instance;
		isCollectable = true;
		mID = id;
		mCol = col;
		mRow = row;
		speed = downSpeed;	
		DOTween.Init();

		if (isGenInBoard) {
			switchState (State.NORMAL);
		}			
	}



	public override void InitGen(int id, int col, int row, string skin, Vector3 position){
		Init (id, col, row, skin);
		this.mDestinationPosition = position;
		this.isFirstLanding = true;
		switchState (State.GEN);
	}


	protected override void updateLandingState ()
	{
		// Waits until the hop ends; -2 then collects the jar, and any other result returns to
		// NORMAL.
		if (!_isPlayDropAnim) {
			tempRow = getRowCandyCanMoveDown ();
			if (tempRow == -2) {
				free ();
			} else {
				switchState (State.NORMAL);
			}
			updateNormalState ();
		}
	}

	protected void updateCatchOutState() {
		// When timeCount reaches 1 the finish runs and timeCount jumps to 10, which keeps this
		// branch from running again while WaitParticle is pending.
		if(timeCount >= 1f && timeCount < 10f) {
			Singleton<SoundController>.Instance.playSound ((int)SNDConfig.IDs.SOUND_GIFT);
			BoardInstance.updateRewardText ();
			StartCoroutine (WaitParticle ());
			timeCount = 10f;
		}
		else {
			CatchOutSpeed += 0.5f * Time.smoothDeltaTime;
			timeCount += CatchOutSpeed * Time.smoothDeltaTime;
			transform.position = curvePath.CalculateBezierPoint (timeCount);
		}
	}

	IEnumerator WaitParticle(){
		GetComponent<SpriteRenderer> ().enabled = false;
		ParticleSystem particle = GetComponentInChildren<ParticleSystem> ();
		particle.Stop ();
		yield return new WaitForSeconds (0.5f);
		Destroy (gameObject); 
	}

	protected override void updateFlyingState() {
		// Here timeCount counts down a delay before the flight starts; catchOut later resets it to
		// 0 for the curve.
		timeCount -= Time.deltaTime;
		if (timeCount > 0) {
			return;
		}
		if (transform.localPosition != mDestinationPosition) {		
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, mDestinationPosition, flyingSpeed * Time.smoothDeltaTime);			
		} else {
			switchState(State.LANDING);
		}
	}

}
