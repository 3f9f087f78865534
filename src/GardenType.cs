/// <summary>
/// The two garden worlds, the value of PlayerData.GardenTypeId: the Earth gardens
/// (State_Simulation) and the Sky gardens (State_Simulation_Sky).
/// </summary>
public enum GardenType
{
	Earth,
	Sky
}
