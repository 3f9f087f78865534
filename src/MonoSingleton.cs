using UnityEngine;

/// <summary>
/// Singleton of a behaviour. A T deriving MonoSingleton&lt;T&gt; belongs to a scene: Instance is the
/// one registered in Awake, else the live one in the scene, else null (none is made on demand, so
/// code can ask whether that scene is up). Any other T follows Singleton&lt;T&gt;, so
/// MonoSingleton&lt;X&gt;.Instance and Singleton&lt;X&gt;.Instance are one object.
/// </summary>
public class MonoSingleton<T> : Singleton<T> where T : MonoBehaviour
{
	public static new T Instance => !typeof(MonoSingleton<T>).IsAssignableFrom(typeof(T)) ? Singleton<T>.Instance
		: IsAlive(_instance) ? _instance : (_instance = FindObjectOfType(typeof(T)) as T);
}
