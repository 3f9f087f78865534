/// <summary>
/// What a fly-to-counter effect carries.
/// </summary>
public enum TypeEffect
{
	Coin,
	Diamonds,
	Fish,
	Xp,
}
