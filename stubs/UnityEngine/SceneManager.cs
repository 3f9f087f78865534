// Stand-in for Unity's UnityEngine.SceneManagement (engine stand-in): scenes come from the host's scene table (Engine.AddScene); loads happen at the end of the frame.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Scene.isLoaded is true only for the index equal to Engine.sceneIndex, so at most one Scene
	/// reports loaded at a time, whereas Unity can have several scenes loaded additively.
	/// </summary>
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly int index;
		internal Scene(int index) { this.index = index; }
		public string name => Engine.SceneName(index) ?? "";
		public int buildIndex => index;
		public bool isLoaded => index == Engine.sceneIndex && index >= 0;
		public GameObject[] GetRootGameObjects() => isLoaded ? Engine.Roots.Where(g => !g.dontDestroy).ToArray() : new GameObject[0];
		public override bool Equals(object o) => o is Scene s && s.index == index;
		public override int GetHashCode() => index;
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static Scene GetActiveScene() => new Scene(Engine.sceneIndex);
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(Engine.SceneIndex(sceneName), sceneName, mode, null);
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneBuildIndex, "#" + sceneBuildIndex, mode, null);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(Engine.SceneIndex(sceneName), sceneName, mode, new AsyncOperation());

		static AsyncOperation Load(int index, string label, LoadSceneMode mode, AsyncOperation op)
		{
			if (index < 0 || index >= Engine.SceneCount)
			{
				Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			Engine.RequestLoad(index, mode, op);
			return op;
		}

		internal static void RaiseLoaded(Scene s, LoadSceneMode mode) => sceneLoaded?.Invoke(s, mode);
		internal static void ClearEvents() => sceneLoaded = null;
	}
}
