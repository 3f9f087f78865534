/// <summary>
/// Collect goals of a baking level that are not a candy colour. They share CollectPiece.CollectID
/// with the candy ids the level lists under "Normal", so they start at 100 to stay clear of them.
/// </summary>
public enum CollectType
{
	CREAM = 100,
	CUPCAKE,
	COOKIE,
	JAMJAR,
	CAT
}
