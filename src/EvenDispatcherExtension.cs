/// <summary>
/// Shorthands over EventDispatcher.
/// </summary>
public static class EvenDispatcherExtension
{
	public static void PostEvent(this EventDispatcher dispatcher, EventID eventID, object param)
	{
		dispatcher.PostEvent(eventID, param);
	}
}
