using System.Collections.Generic;

/// <summary>
/// Helpers for the dictionaries the Facebook Graph API answers with.
/// </summary>
public static class Utilities
{
	/// <summary>
	/// Reads key as a T. False, with value left at its default, when the key is missing or holds
	/// something else.
	/// </summary>
	public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
	{
		object raw;
		if (dictionary != null && dictionary.TryGetValue(key, out raw) && raw is T)
		{
			value = (T)raw;
			return true;
		}
		value = default(T);
		return false;
	}
}
