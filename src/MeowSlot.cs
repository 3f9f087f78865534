/// <summary>
/// Attachment slots of a cat's skeleton that clothes go on; the name is the slot's attacher
/// (prefabs/ai/clothattachers/&lt;name&gt;_Attacher). Values 3 to 10 are the wing slots
/// (Wings_&lt;WingType&gt;_1/_2; H and I have one piece).
/// </summary>
public enum MeowSlot
{
	Head,
	Face,
	Neck,
	Wings_A_1,
	Wings_A_2,
	Wings_B_1,
	Wings_B_2,
	Wings_C_1,
	Wings_C_2,
	Wings_H_1,
	Wings_I_1,
	Treeonpot
}
