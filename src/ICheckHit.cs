/// <summary>
/// Marks a board piece that is also hit when a match happens in a cell next to it.
/// </summary>
public interface ICheckHit
{
}
