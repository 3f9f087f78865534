using UnityEngine;

/// <summary>
/// Singleton of a scene behaviour; the same rules as Singleton&lt;T&gt; (Instance is the live one in
/// the scene before a new GameObject holding it is made), so MonoSingleton&lt;X&gt;.Instance and
/// Singleton&lt;X&gt;.Instance are one object.
/// </summary>
public class MonoSingleton<T> : Singleton<T> where T : MonoBehaviour
{
}
