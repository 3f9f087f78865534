using System;
using UnityEngine;

/// <summary>
/// An offer deltaDNA engaged: the decision point that raised it, its offer string (see
/// DialogDDNAOffer.DeSerializeOffer), the downloaded picture, when a timed offer ends and whether it
/// was bought. The picture is not saved with the offer.
/// </summary>
[Serializable]
public class DDNAOffer
{
	public string DecisionPoint = string.Empty;
	public string OfferString = string.Empty;
	[NonSerialized]
	public Texture2D Image;
	public DateTime EndDate = DateTime.MinValue;
	public bool IsBought;
}
