using UnityEngine;

/// <summary>
/// A locked gift box of the locket mode, held in one board cell (a blocker). Matches next to it
/// and effects hit it; after its HP hits it opens, the board counts its gift tier (mID) and the
/// cell is freed.
/// </summary>
public class LocketPartBehaviour : BoardObject, IHitable, ICheckHit
{
	private int hp;

	public void Init(int type, int col, int row, int hitPoints)
	{
		base.Init();
		mID = type;
		mCol = col;
		mRow = row;
		hp = hitPoints;
		isBlock = true;
		setAnim("locket_idle", true);
	}

	public void hit()
	{
		if (hp <= 0)
		{
			return;
		}
		hp--;
		if (hp > 0)
		{
			setAnim("locket_hit", false);
			addAnim("locket_idle", true);
			return;
		}
		BoardBehaviours board = BoardBehaviours.Instance;
		board.setObjectInList(null, mCol, mRow);
		board.removeBoardObjectFromCross(this);
		board.openLocket(mID);
		Destroy(gameObject);
	}
}
