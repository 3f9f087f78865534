/// <summary>
/// Holds one app request's ID, sender ID and name, and type string.
/// </summary>
public class FBRequestData
{
    public string RequestID;
    public string FromUserID;
    public string FromUserName;
    public string RequestType;
}
