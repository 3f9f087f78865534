/*
 * Drives a gift that covers a 2×2 block of board cells: the main object sits at the bottom-left
 * cell (mCol, mRow), GiftPartBehaviour blockers fill the other three, and a Spine "fake" sprite
 * draws the whole block. Update runs one handler per State from the actions table. The gift falls
 * while the cells below are free, plays a landing clip, and when no room is left below it leaves
 * the board and flies along a curve to a HUD target before being destroyed. Row numbers grow
 * downward, and each move updates the board's object list for the main cell and every part
 * together. Init or InitGen must run before Update, since they build the actions table and the
 * parts.
 */
using UnityEngine;

public class Gift22Behaviour : GiftBehaviour {
	public enum State {
		GEN,
		NORMAL,
		MOVEDOWN,
		LANDING,
		CATCHOUT
	}

	public State state;
	public float downMax;
	public float downSpeed;
	public float downAceleration;
	public float CatchOutSpeed;

	/// <summary>
	/// Local position the gift moves toward in GEN and MOVEDOWN; downMain sets it to a board cell
	/// position.
	/// </summary>
	protected Vector3 mDestinationPosition;
	/// <summary>
	/// Per-state update handlers indexed by (int)State, filled by InitAction.
	/// </summary>
	protected System.Action[] actions;
	protected BoardGiftBehaviour BoardInstance;
	protected SpineAnimationBehaviour giftFake;
	protected System.Collections.Generic.List<GiftPartBehaviour> giftParts;
	/// <summary>
	/// Number of upper part rows not yet created because they lay above the top of the board at
	/// spawn; 1 or 0 in this class.
	/// </summary>
	protected int NumOfLinePartToSpawn;
	protected Vector3 catchoutScale = new Vector3 (0.5f, 0.5f, 0.5f);
	protected CurvePath curvePath;
	/// <summary>
	/// Progress along curvePath during CATCHOUT; the flight ends once it reaches 1.
	/// </summary>
	protected float timeCount;
	/// <summary>
	/// Current fall speed, raised by updateDownSpeed toward downMax and reset to downSpeed on
	/// landing.
	/// </summary>
	protected float speed;
	/// <summary>
	/// Makes only the first LANDING use the first-landing clip; it is cleared after that.
	/// </summary>
	protected bool isFirstLanding;
	

	/// <summary>
	/// Loads the fake-gift prefab as a child at unit local scale and places it through the virtual
	/// setGiftFakePosition, so a subclass can recentre it for a bigger footprint.
	/// </summary>
	protected void createGiftFake ()
	{
		UnityEngine.GameObject gift = (UnityEngine.GameObject) UnityEngine.Object.Instantiate (UnityEngine.Resources.Load("prefabs/puzzle/fakegift"));

		gift.transform.SetParent (transform);
		gift.transform.localScale = Vector3.one;
		giftFake = gift.GetComponent<SpineAnimationBehaviour> ();
		giftFake.Init ();
		setGiftFakePosition (gift.transform);
	}

	/// <summary>
	/// Shifts the visual right and up by half a tile plus 0.15, toward the centre of the block
	/// whose other cells are at col+1 and row-1.
	/// </summary>
	protected virtual void setGiftFakePosition(UnityEngine.Transform fake){
		Vector3 fakepos = Vector3.zero;
		fakepos.x += BoardInstance.boardTileW / 2f + 0.15f;
		fakepos.y += BoardInstance.boardTileH / 2f + 0.15f;
		fake.localPosition = fakepos;
	}

	/// <summary>
	/// The same-row part goes at col+1. The row above is added only when row &gt; 0 and both tiles
	/// there are normal; otherwise down creates it later. Example: a gift spawned at row 0 gets one
	/// part and NumOfLinePartToSpawn = 1.
	/// </summary>
	protected virtual void createGiftParts (int col, int row)
	{
		giftParts = new System.Collections.Generic.List<GiftPartBehaviour> ();
		createPart (col + 1, row);
		NumOfLinePartToSpawn = 1;
		if (row > 0 && BoardInstance.IsBoardTileNormalAtColRow (col, row - 1)
				&& BoardInstance.IsBoardTileNormalAtColRow (col + 1, row - 1)) {
			createPart (col, row - 1);
			createPart (col + 1, row - 1);
			NumOfLinePartToSpawn = 0;
		}
	}

	/// <summary>
	/// Each part is a blocking board object registered at its own cell; it sits at the gift's local
	/// origin because the fake sprite draws the whole block.
	/// </summary>
	protected void createPart (int col, int row)
	{
		UnityEngine.GameObject part = (UnityEngine.GameObject)UnityEngine.Object.Instantiate (UnityEngine.Resources.Load ("prefabs/puzzle/giftpart"));
		part.transform.SetParent (transform);
		part.transform.localPosition = UnityEngine.Vector3.zero;
		GiftPartBehaviour giftpart = part.GetComponent<GiftPartBehaviour> ();
		giftpart.isBlock = true;
		giftpart.Init (col, row);
		BoardInstance.setObjectInList (part, col, row);
		giftParts.Add (giftpart);
	}
		

	protected virtual void down (int col, int row, UnityEngine.Vector3 downposition)
	{
		// The deltas must be taken before downMain overwrites mCol/mRow, because the parts shift
		// by exactly the same amount.
		int deltacol = col - mCol;
		int deltarow = row - mRow;
		downMain (col, row, downposition);
		downParts (deltacol, deltarow);
		// Creates the pending top row once the gift has moved down and both cells above the new
		// position are normal.
		if (NumOfLinePartToSpawn != 0
				&& BoardInstance.IsBoardTileNormalAtColRow (col, row - 1)
				&& BoardInstance.IsBoardTileNormalAtColRow (col + 1, row - 1)) {
			createPart (col, row - 1);
			createPart (col + 1, row - 1);
			NumOfLinePartToSpawn = 0;
		}
	}

	protected void downMain (int col, int row, UnityEngine.Vector3 downposition)
	{
		// The board entry is moved before mCol/mRow change, because updateObjectInList is passed
		// the old cell.
		BoardInstance.updateObjectInList (mCol, mRow, col, row);
		mCol = col;
		mRow = row;
		mDestinationPosition = downposition;
		switchState (State.MOVEDOWN);
	}

	protected void downParts (int deltacol, int deltarow)
	{
		// Parts are listed bottom row first, so each lower part moves before the part above moves
		// into its old cell; part.Init stores the new cell for the next move.
		for (int i = 0; i < giftParts.Count; i++) {
			GiftPartBehaviour part = giftParts [i];
			BoardInstance.updateObjectInList (part.mCol, part.mRow, part.mCol + deltacol, part.mRow + deltarow);
			part.Init (part.mCol + deltacol, part.mRow + deltarow);
		}
	}

	/// <summary>
	/// Empties each part's board cell and destroys it; the list is cleared, so a second call
	/// returns early.
	/// </summary>
	protected void clearGiftParts ()
	{
		if (giftParts.Count == 0) {
			return;
		}
		for (int i = 0; i < giftParts.Count; i++) {
			BoardInstance.setObjectInList (null, giftParts [i].mCol, giftParts [i].mRow);
			UnityEngine.Object.Destroy (giftParts [i].gameObject);
		}
		giftParts.Clear ();
	}

	protected void clearGiftFake ()
	{
		if (giftFake == null) {
			return;
		}
		UnityEngine.Object.Destroy (giftFake.gameObject);
		giftFake = null;
	}
		
	/// <summary>
	/// Settles the reward, clears the main cell, drops the gift from the board's gift list and puts
	/// the game back into its run state, then starts the flight to gift2Transform.
	/// </summary>
	protected virtual void clearMain(){
		BoardInstance.collectReward(mID);
		BoardInstance.setObjectInList (null, mCol, mRow);
		BoardInstance.removeGiftFromList(this);
		MonoSingleton<GameInstanceBehaviour>.Instance.switchToRunState ();
		catchOut (MonoSingleton<GameInstanceBehaviour>.Instance.gift2Transform.position);
	}

	/// <summary>
	/// Parts are cleared first, so their cells are freed before the main cell is.
	/// </summary>
	protected void free ()
	{
		clearGiftParts ();
		clearMain();
	}

	/// <summary>
	/// Picks the Spine clip and a skin made of currentSkin plus a per-state suffix. Example: skin
	/// "red" on a later landing uses "red_landing". Fall and idle clips loop; landing clips play
	/// once so updateLandingState can wait for their end. CATCHOUT keeps the current clip.
	/// </summary>
	protected void switchState (State newstate)
	{
		switch (newstate) {
		case State.GEN:
			giftFake.setAnim ("gift_fall", true, 0);
			giftFake.setSkin (currentSkin + "_fall");
			giftFake.resetAnimation (true);
			break;
		case State.NORMAL:
			giftFake.setAnim ("gift_idle", true, 0);
			giftFake.setSkin (currentSkin + "_idle");
			giftFake.resetAnimation (true);
			break;
		case State.MOVEDOWN:
			giftFake.setAnim ("gift_fall", true, 0);
			giftFake.setSkin (currentSkin + "_fall");
			giftFake.resetAnimation (true);
			break;
		case State.LANDING:
			if (isFirstLanding == true) {
				giftFake.setAnim ("gift_landing_first", false, 0);
				giftFake.setSkin (currentSkin + "_landing_first");
				giftFake.resetAnimation (true);
				isFirstLanding = false;
			} else {
				giftFake.setAnim ("gift_landing", false, 0);
				giftFake.setSkin (currentSkin + "_landing");
				giftFake.resetAnimation (true);
			}
			break;
		}
		this.state = newstate;
	}

	/// <summary>
	/// Raises the fake's sorting order, adds the gift to giftCatchOutList and builds a curve from
	/// the current world position to des, which updateCatchOutState then follows.
	/// </summary>
	protected virtual void catchOut (Vector3 des)
	{
		Singleton<SoundController>.Instance.playSound ((int)SNDConfig.IDs.SOUND_FLY_TO_PENCIL);
		giftFake.changeSortingOrder (102);
		BoardInstance.giftCatchOutList.Add(gameObject);
		curvePath = new CurvePath ();
		curvePath.setPoint (transform.position, des);
		timeCount = 0;
		switchState (State.CATCHOUT);
	}

	/// <summary>
	/// LANDING counts as normal along with NORMAL; GEN, MOVEDOWN and CATCHOUT do not.
	/// </summary>
	public override bool IsInNormalState(){
		if(state == State.NORMAL || state == State.LANDING)
			return true;
		else return false;
	}

	/// <summary>
	/// The table is indexed by (int)State, so the enum values must stay 0..n-1 in order.
	/// </summary>
	private void InitAction() {
		System.Array values = System.Enum.GetValues(typeof(State));
		this.actions = new System.Action[values.Length];
		foreach (State state in values) {
			switch(state) {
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
			case State.CATCHOUT:
				this.actions[(int)state] = updateCatchOutState;
				break;
			}
		}
	}

	/// <summary>
	/// BoardBehaviours.Instance must be a BoardGiftBehaviour for the cast, and the first child must
	/// carry a TrailRenderer, which is drawn on the candy layer at order 101 with
	/// giftMaterialList[1]. BoardInstance is assigned before the fake and the parts are created,
	/// since both read it.
	/// </summary>
	protected virtual void Init(int id, int col, int row, string skin){
		InitAction();
		isBlock = true;
		isCollectable = true;
		BoardInstance = (BoardGiftBehaviour)BoardBehaviours.Instance;
		mID = id;
		mCol = col;
		mRow = row;
		currentSkin = skin;
		speed = downSpeed;

		TrailRenderer trail = transform.GetChild (0).
			gameObject.GetComponent<TrailRenderer> ();
		trail.sortingLayerName = "candy";
		trail.sortingOrder = 101;
		Material[] materialsOfGift = new Material [1];
		materialsOfGift[0] = MonoSingleton<GameInstanceBehaviour>.Instance.giftMaterialList[1];
		trail.materials = materialsOfGift;

		createGiftFake ();
		createGiftParts (mCol, mRow);
	}

	/// <summary>
	/// Entry point for a gift spawned above its cell: it falls in GEN toward position, then lands
	/// with the first-landing clip.
	/// </summary>
	public void InitGen(int id, int col, int row, string skin, Vector3 position){
		Init (id, col, row, skin);
		this.mDestinationPosition = position;
		this.isFirstLanding = true;
		switchState (State.GEN);
	}

	/// <summary>
	/// True when either of the two columns at this row holds a candy.
	/// </summary>
	protected virtual bool IsLineHaveObject(int col, int row){
		if (!BoardInstance.IsCandyNullAtColRow (col, row) || !BoardInstance.IsCandyNullAtColRow (col + 1, row))
			return true;
		
		return false;
	}

	protected virtual bool IsLineHaveHole(int col, int row){
		return BoardInstance.IsBoardHaveHoleAtColRow (col, row) || BoardInstance.IsBoardHaveHoleAtColRow (col + 1, row);
	}

	/// <summary>
	/// Looks one row below the footprint and returns -1 if it is blocked, the row itself if it is
	/// free, or the result of the hole check. Example: mRow 3 with row 4 free returns 4, so a plain
	/// fall moves one row per step.
	/// </summary>
	protected virtual int getAvailableRowBelow(int belowcol, int belowrow){
		if (IsLineHaveObject (belowcol, belowrow)) {
			return -1;	
		} else if (IsLineHaveHole (belowcol, belowrow)) {
			return checkBelowHoleEnoughSpace (belowcol, belowrow);
		}
		
		return belowrow;
	}

	/// <summary>
	/// Returns -2 when the hole is on one of the last two rows, where the footprint has no room
	/// below it. Example: boardRow 9 and a hole at row 7 give 8 &gt;= 8, so -2.
	/// </summary>
	protected virtual int checkBelowHoleEnoughSpace(int col, int row){
		if (row + 1 >= BoardInstance.boardRow - 1)
			return -2;

		return getAvailableRowBelowHole (col, row + 1);
	}

	/// <summary>
	/// If the row after the hole and the one after that are both free, it returns the second of
	/// them, so the 2-tall footprint lands just past the hole. Example: boardRow 9, mRow 3, hole at
	/// row 4: row 5 is free, then row 6 is free, so the result is 6 and the footprint sits on rows
	/// 5–6.
	/// </summary>
	protected virtual int getAvailableRowBelowHole(int belowholecol, int belowholerow){
		if (IsLineHaveObject (belowholecol, belowholerow)) {
			return -1;	
		} else if (IsLineHaveHole (belowholecol, belowholerow)) {
			return checkBelowHoleEnoughSpace (belowholecol, belowholerow);
		}

		return getAvailableRowBelow (belowholecol, belowholerow + 1);
	}

	/// <summary>
	/// Returns -2 on the bottom row, otherwise the scan below mRow.
	/// </summary>
	protected int getRowCandyCanMoveDown ()
	{
		if (mRow == BoardInstance.boardRow - 1)
			return -2;

		return getAvailableRowBelow (mCol, mRow + 1);
	}

	/// <summary>
	/// Example: downAceleration 10 and smoothDeltaTime 0.02 add 0.2 per frame; once speed is at or
	/// above downMax it is set to downMax.
	/// </summary>
	protected void updateDownSpeed() {
		if (speed < downMax) {
			speed += downAceleration * Time.smoothDeltaTime;
		} else {
			speed = downMax;
		}
	}

	// Update is called once per frame
	void Update () {
		// Nothing runs while the game is paused, so motion and state changes freeze.
		if (!isPauseGame) {
			System.Action action = this.actions [(int)this.state];
			if (action != null)
				action ();
		}
	}

	/// <summary>
	/// Reaching mDestinationPosition resets speed and switches to LANDING. The normal check still
	/// runs every frame, so the gift can keep falling instead.
	/// </summary>
	protected virtual void updateGenState ()
	{
		if (transform.localPosition != mDestinationPosition) {
			updateDownSpeed ();
			transform.localPosition = Vector3.MoveTowards (transform.localPosition, mDestinationPosition, speed * Time.smoothDeltaTime);
		} else {
			speed = downSpeed;
			switchState(State.LANDING);
		}
		updateNormalState ();
	}

	protected void updateNormalState ()
	{
		// Both -1 (blocked) and -2 (no room) leave the gift in place; any row from 0 upward starts
		// a move.
		int row = getRowCandyCanMoveDown ();
		if (row > -1) {			
			down (mCol, row, BoardInstance.getBoardPositionWithColRow (mCol, row));
		}
	}

	protected virtual void updateMoveDownState ()
	{
		if (transform.localPosition != mDestinationPosition) {
			updateDownSpeed ();
			transform.localPosition = Vector3.MoveTowards (transform.localPosition, mDestinationPosition, speed * Time.smoothDeltaTime);
		} else {
			Singleton<SoundController>.Instance.playSound ((int)SNDConfig.IDs.SOUND_CANDY_FALLING);
			// mRow already holds the row just reached, so this scan looks below it and can chain
			// another move without landing.
			int row = getRowCandyCanMoveDown ();
			if (row > -1) {
				down (mCol, row, BoardInstance.getBoardPositionWithColRow (mCol, row));
			} else {
				this.speed = downSpeed;
				switchState (State.LANDING);
				return;
			}
		}
		// Runs even mid-move; because mRow is already the destination, the move can be extended
		// further down as cells clear.
		updateNormalState();
	}

	protected virtual void updateLandingState ()
	{
		// The gift is collected once the landing clip finishes on the bottom row, or above a hole
		// with no room for it below.
		if(giftFake.IsEndOfAnimation()) {
			int row = getRowCandyCanMoveDown();
			if(row == -2) {
				free();
			}
			else {
				// Any other result returns to NORMAL, where updateNormalState resumes the fall if
				// space opens.
				switchState(State.NORMAL);
			}
		}
		updateNormalState();
	}
		
	private void updateCatchOutState() {
		// CatchOutSpeed grows by 0.5 per second, so the flight speeds up. Example: CatchOutSpeed 2
		// and smoothDeltaTime 0.02 advance timeCount by about 0.04 per frame.
		CatchOutSpeed += 0.5f * Time.smoothDeltaTime;
		timeCount += CatchOutSpeed * Time.smoothDeltaTime;	
		transform.position = curvePath.CalculateBezierPoint(timeCount);
		if (timeCount > 0.3f && timeCount >= 1) {
			// The collect event carries the id as a string with ".0" appended, so id 5 posts
			// "5.0".
			UpdateMission(mID);
			Singleton<SoundController>.Instance.playSound ((int)SNDConfig.IDs.SOUND_GIFT);
			BoardInstance.updateRewardText ();
			Destroy (gameObject);	
		}
	}

	private void UpdateMission(int mId){
		EventDispatcher.Instance.PostEvent (EventID.OnCollect, mId + ".0");
	}
}
