// Stand-in for Unity's UnityEngine.Time (engine stand-in): each Engine.Frame lasts a fixed 1/30 s of unscaled time.
namespace UnityEngine
{
	public static class Time
	{
		public const float FrameTime = 1f / 30f;
		public static float timeScale { get; set; } = 1;
		public static float deltaTime => FrameTime * timeScale;
		public static float unscaledDeltaTime => FrameTime;
		public static float smoothDeltaTime => deltaTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time => (float)Engine.time;
		public static float unscaledTime => (float)Engine.unscaledTime;
		public static int frameCount => Engine.frameCount;
	}
}
