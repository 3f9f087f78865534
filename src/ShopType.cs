/// <summary>
/// Clothing tab of the dressing room. The value is the index into DressingRoomBehaviour.slots and
/// listPanelLoader (0 head, 1 face, 2 neck, 3 wings); the name is the cloth type string.
/// </summary>
public enum ShopType
{
	Head = 0,
	Face = 1,
	Neck = 2,
	Wings = 3
}
