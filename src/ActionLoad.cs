/// <summary>
/// One row of the action sheet: what happens in the garden when a special mission naming this
/// idMission is claimed. activeGameObject is "1" to show Target and anything else to hide it.
/// </summary>
[System.Serializable]
public class ActionLoad
{
	public string idMission = string.Empty;
	public string activeGameObject = string.Empty;
	public string cameraMoveToGarden = string.Empty;
	public string Target = string.Empty;
}
