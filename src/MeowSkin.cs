/// <summary>
/// Cat breeds. Values 1 to 39 are the catbook's cats; the name is the key of the per-breed
/// configs (GameModel.actionDurationByType, statusByType, normal/rare/legendaryCats) and of the
/// prefabs under prefabs/ai/.
/// </summary>
public enum MeowSkin
{
	None = 0,
	Munchkin,
	Bombay,
	Balinese,
	Exotic,
	SerkirkRex,
	TurkishAngora,
	Galaxy,
	Candy,
	Tonkinese,
	Singapura,
	Bengal,
	TwoFace,
	Sphynx,
	Birman,
	Lambkin,
	SnowShoe,
	Cymric,
	OjosAzules,
	Pallas,
	Pug,
	Rabbit,
	SandCat,
	Siberian,
	Somali,
	TurkishVan,
	Persian,
	Siamese,
	MaineCoon,
	Ragdoll,
	BritishShorthair,
	ScottishFold,
	Abyssinian,
	AmericanCurl,
	RussianBlue,
	Manx,
	Chartreux,
	Savannah,
	Himalayan,
	Burmese
}
