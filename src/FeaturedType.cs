/// <summary>
/// What a featured shop row sells; None for plain clothes.
/// </summary>
public enum FeaturedType
{
	None,
	Cat,
	Toy,
	Box
}
