using UnityEngine;

/// <summary>
/// Base of every piece on the puzzle board: its id (candy colour, gift tier or collect type), its
/// cell (mCol, mRow; row 0 is the top) and the state queries the board asks. Pieces override what
/// they support.
/// </summary>
public class BoardObject : SpineAnimationBehaviour
{
	/// <summary>
	/// Set while the puzzle is paused (the shop is open): pieces stop their per-frame work.
	/// </summary>
	public static bool isPauseGame;

	[HideInInspector] public int mID;
	[HideInInspector] public int mCol;
	[HideInInspector] public int mRow;
	[HideInInspector] public bool isBlock;
	[HideInInspector] public bool isCollectable;
	[HideInInspector] public string currentSkin;

	/// <summary>
	/// True when the piece rests in its cell and may be matched, swapped or counted as settled.
	/// </summary>
	public virtual bool IsInNormalState()
	{
		return true;
	}

	public virtual bool IsInWaitExplodeState()
	{
		return false;
	}

	/// <summary>
	/// Holds the piece still until a combo effect reaches and hits it.
	/// </summary>
	public virtual void waitExplode()
	{
	}

	/// <summary>
	/// Shows the move hint (animname is Hint_Left, Hint_Right, Hint_Up or Hint_Down).
	/// </summary>
	public virtual void hint(string animname)
	{
	}

	/// <summary>
	/// Ends the hint and goes back to the idle look.
	/// </summary>
	public virtual void normalize()
	{
	}

	public void setAnim(string animname)
	{
		setAnim(animname, false);
	}
}
