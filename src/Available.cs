/// <summary>
/// Where a shop item can be bought: everywhere, or only in the match-three shop (hidden from the
/// clothes boards until owned or worn).
/// </summary>
public enum Available
{
	All,
	MathThreeOnly
}
