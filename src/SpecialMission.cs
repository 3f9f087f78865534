/// <summary>
/// The seasonal event a special mission sheet belongs to. MissionData keeps the current one next to
/// its special sheet; the sheet's asset name is what tells one event from the next.
/// </summary>
public enum SpecialMission
{
	None = 0,
	Xmas,
	Valentine,
	SaintPatrick,
	Easter
}
