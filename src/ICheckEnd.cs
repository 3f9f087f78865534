/// <summary>
/// A board piece that is collected when it rests with nothing but holes or the edge below it.
/// </summary>
public interface ICheckEnd
{
	void checkEndRow();
}
