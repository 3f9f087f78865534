/// <summary>
/// Which row of the mission board a LayoutControl shows: one of the regular slots or the special
/// event row above them.
/// </summary>
public enum TypeLayout
{
	Normal = 0,
	Special
}
