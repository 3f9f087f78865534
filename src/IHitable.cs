/// <summary>
/// A board piece that a match, a line clear or a combo effect can hit.
/// </summary>
public interface IHitable
{
	void hit();
}
