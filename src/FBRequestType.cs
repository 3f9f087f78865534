/// <summary>
/// Kind of a Facebook app request, sent as the request's "data" string: ASKFOR asks friends for
/// fish, INVITE invites them to the game, SEND answers an ask with fish.
/// </summary>
public enum FBRequestType
{
	ASKFOR,
	INVITE,
	SEND
}
