/*
 * Extends the 2×2 gift to a 3×3 one: parts cover columns col..col+2 over three rows, the fake is
 * centred a full tile in, and each line check spans three columns. Up to two upper part rows can
 * be pending at spawn, and down fills them in as the gift falls into the board. On collection the
 * gift flies to gift3Transform instead.
 */
using UnityEngine;

public class Gift33Behaviour : Gift22Behaviour {
	protected override void setGiftFakePosition(UnityEngine.Transform fake){
		Vector3 fakepos = Vector3.zero;
		fakepos.x += BoardInstance.boardTileW + 0.2f;
		fakepos.y += BoardInstance.boardTileH + 0.2f;
		fake.localPosition = fakepos;
	}

	/// <summary>
	/// NumOfLinePartToSpawn counts the upper rows still missing: a gift spawned at row 0 gets 2, at
	/// row 1 gets 1, and deeper on normal tiles gets 0.
	/// </summary>
	protected override void createGiftParts (int col, int row)
	{
		giftParts = new System.Collections.Generic.List<GiftPartBehaviour> ();
		createPart (col + 1, row);
		createPart (col + 2, row);
		NumOfLinePartToSpawn = 2;
		if (row > 0 && BoardInstance.IsBoardTileNormalAtColRow (col, row - 1)
				&& BoardInstance.IsBoardTileNormalAtColRow (col + 1, row - 1)
				&& BoardInstance.IsBoardTileNormalAtColRow (col + 2, row - 1)) {
			createPart (col, row - 1);
			createPart (col + 1, row - 1);
			createPart (col + 2, row - 1);
			NumOfLinePartToSpawn = 1;
			if (row > 1 && BoardInstance.IsBoardTileNormalAtColRow (col, row - 2) 
					&& BoardInstance.IsBoardTileNormalAtColRow (col + 1, row - 2)
					&& BoardInstance.IsBoardTileNormalAtColRow (col + 2, row - 2)) {
				createPart (col, row - 2);
				createPart (col + 1, row - 2);
				createPart (col + 2, row - 2);
				NumOfLinePartToSpawn = 0;
			}
		}
	}

	protected override void clearMain(){
		BoardInstance.collectReward(mID);
		BoardInstance.setObjectInList (null, mCol, mRow);
		BoardInstance.removeGiftFromList(this);
		MonoSingleton<GameInstanceBehaviour>.Instance.switchToRunState ();
		catchOut (MonoSingleton<GameInstanceBehaviour>.Instance.gift3Transform.position);
	}

	/// <summary>
	/// Makes the same move as the base class, written inline, and then adds any pending rows. With
	/// 1 pending the missing row is row-2; with 2 pending, row-1 comes first.
	/// </summary>
	protected override void down (int col, int row, UnityEngine.Vector3 downposition)
	{
		int deltacol = col - mCol;
		int deltarow = row - mRow;
		BoardInstance.updateObjectInList (mCol, mRow, col, row);
		mCol = col;
		mRow = row;
		mDestinationPosition = downposition;
		switchState (State.MOVEDOWN);
		downParts (deltacol, deltarow);
		if (NumOfLinePartToSpawn != 0) {
			if (NumOfLinePartToSpawn == 1) {
				if (BoardInstance.IsBoardTileNormalAtColRow (col, row - 2)
						&& BoardInstance.IsBoardTileNormalAtColRow (col + 1, row - 2)
						&& BoardInstance.IsBoardTileNormalAtColRow (col + 2, row - 2)) {
					createPart (col, row - 2);
					createPart (col + 1, row - 2);
					createPart (col + 2, row - 2);
					NumOfLinePartToSpawn = 0;
				}
			} else if (NumOfLinePartToSpawn == 2) {
				if (BoardInstance.IsBoardTileNormalAtColRow (col, row - 1)
						&& BoardInstance.IsBoardTileNormalAtColRow (col + 1, row - 1)
						&& BoardInstance.IsBoardTileNormalAtColRow (col + 2, row - 1)) {
					createPart (col, row - 1);
					createPart (col + 1, row - 1);
					createPart (col + 2, row - 1);
					NumOfLinePartToSpawn = 1;
					// row-2 is added in the same step only when the gift dropped more than one
					// row. Example: a gift spawned at row 0 that drops to row 1 has row-2 at -1
					// and keeps 1 pending; a drop to row 2 fills rows 1 and 0.
					if (deltarow > 1
							&& BoardInstance.IsBoardTileNormalAtColRow (col, row - 2)
							&& BoardInstance.IsBoardTileNormalAtColRow (col + 1, row - 2)
							&& BoardInstance.IsBoardTileNormalAtColRow (col + 2, row - 2)) {
						createPart (col, row - 2);
						createPart (col + 1, row - 2);
						createPart (col + 2, row - 2);
						NumOfLinePartToSpawn = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs the base setup, then replaces catchoutScale.
	/// </summary>
	protected override void Init(int id, int col, int row, string skin){
		base.Init (id, col, row, skin);
		catchoutScale = new Vector3 (0.3f, 0.3f, 0.3f);
	}

	protected override bool IsLineHaveObject(int col, int row){
		if (!BoardInstance.IsCandyNullAtColRow (col, row) || 
			!BoardInstance.IsCandyNullAtColRow (col + 1, row) ||
			!BoardInstance.IsCandyNullAtColRow (col + 2, row))
			return true;

		return false;
	}

	protected override bool IsLineHaveHole(int col, int row){
		return BoardInstance.IsBoardHaveHoleAtColRow (col, row) ||
		BoardInstance.IsBoardHaveHoleAtColRow (col + 1, row) ||
		BoardInstance.IsBoardHaveHoleAtColRow (col + 2, row);
	}

	protected override int getAvailableRowBelow(int belowcol, int belowrow){
		if (IsLineHaveObject (belowcol, belowrow)) {
			return -1;	
		} else if (IsLineHaveHole (belowcol, belowrow)) {
			return checkBelowHoleEnoughSpace (belowcol, belowrow);
		}

		return belowrow;
	}

	/// <summary>
	/// Needs one more row of room than the 2×2 version. Example: boardRow 10 and a hole at row 7
	/// give 9 &gt;= 9, so -2.
	/// </summary>
	protected override int checkBelowHoleEnoughSpace(int col, int row){
		if (row + 2 >= BoardInstance.boardRow - 1)
			return -2;

		return getAvailableRowBelowHole (col, row + 1);
	}

	/// <summary>
	/// Checks the two rows after the hole, then the third through getAvailableRowBelow, so the
	/// 3-tall footprint lands just past the hole. Example: boardRow 10, mRow 2, hole at row 3: rows
	/// 4, 5 and 6 are free, so the result is 6 and the footprint covers rows 4–6.
	/// </summary>
	protected override int getAvailableRowBelowHole(int belowholecol, int belowholerow){
		if (IsLineHaveObject (belowholecol, belowholerow)) {
			return -1;	
		} else if (IsLineHaveHole (belowholecol, belowholerow)) {
			return checkBelowHoleEnoughSpace (belowholecol, belowholerow);
		}

		if (IsLineHaveObject (belowholecol, belowholerow + 1)) {
			return -1;	
		} else if (IsLineHaveHole (belowholecol, belowholerow + 1)) {
			return checkBelowHoleEnoughSpace (belowholecol, belowholerow + 1);
		}

		return getAvailableRowBelow (belowholecol, belowholerow + 2);
	}

	protected override void updateLandingState ()
	{
		if(giftFake.IsEndOfAnimation()) {
			int row = getRowCandyCanMoveDown();
			if(row == -2) {
				free();
			}
			else {
				switchState(State.NORMAL);
			}
		}
		updateNormalState();
	}
}
