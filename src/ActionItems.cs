/// <summary>
/// A parsed action row. IdMission is the id special missions refer to through idAction; Target is
/// the name of the garden object to show or hide; MoveToIdGarden is the garden the camera goes to
/// (a negative id keeps the camera where it is).
/// </summary>
public class ActionItems
{
	public int IdMission;
	public bool IsActiveGameObject;
	public int MoveToIdGarden;
	public string Target = string.Empty;
}
