using System;

/// <summary>
/// Singleton of a plain class: one shared object made on first use with T's parameterless
/// constructor.
/// </summary>
public class ClassSingleton<T> where T : class
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)Activator.CreateInstance(typeof(T), true);
			}
			return instance;
		}
	}
}
