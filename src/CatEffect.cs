/// <summary>
/// An effect shown on a cat (sleep marks, smoke, spring flowers...) that removes itself at End.
/// </summary>
public interface CatEffect
{
	void End();
}
