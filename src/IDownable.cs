/// <summary>
/// Marks a board piece that falls into the free cells below it by itself.
/// </summary>
public interface IDownable
{
}
