using System.Reflection;

/// <summary>
/// DeltaDNASingleton&lt;DDNA&gt;.Instance reaches the one DeltaDNA SDK object, the same one the
/// SDK's own static Instance hands out.
/// </summary>
public static class DeltaDNASingleton<T> where T : class
{
	public static T Instance
	{
		get
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
			PropertyInfo property = typeof(T).GetProperty("Instance", flags);
			if (property != null)
				return property.GetValue(null, null) as T;
			FieldInfo instanceField = typeof(T).GetField("Instance", flags);
			return instanceField != null ? instanceField.GetValue(null) as T : null;
		}
	}
}
