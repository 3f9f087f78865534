/// <summary>
/// Where a diamond purchase started, sent with analytics and as IAPController.source.
/// </summary>
public enum PurchaseSource
{
	EXTEND_GARDEN
}
