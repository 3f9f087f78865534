/// <summary>
/// Outcome of the last photo share, polled by MisionControl while a share-photo mission waits:
/// Other while nothing is decided, True once the photo went to a network, False when it was thrown
/// away.
/// </summary>
public enum ShareSocial
{
	Other = 0,
	True,
	False
}
