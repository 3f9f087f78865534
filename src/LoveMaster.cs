/// <summary>
/// How much a cat likes its master, from its loveMaster points (MeowBehaviour.GetLoveMaster).
/// </summary>
public enum LoveMaster
{
	Normal,
	Affectionate,
	Enjoy,
	Confident
}
