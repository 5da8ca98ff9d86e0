// Stand-in for the Unity engine: Time (the host steps frames of Host.FrameTime seconds).
namespace UnityEngine
{
	/// <summary>
	/// deltaTime is Host.FrameTime times timeScale, with no variation between frames, unlike Unity.
	/// </summary>
	public static class Time
	{
		internal static double t, ut;
		internal static int frame;
		internal static void Reset() { t = 0; ut = 0; frame = 0; timeScale = 1; fixedDeltaTime = Host.FrameTime; }
		public static float timeScale { get; set; } = 1;
		public static float deltaTime => Host.FrameTime * timeScale;
		public static float unscaledDeltaTime => Host.FrameTime;
		public static float smoothDeltaTime => deltaTime;
		public static float fixedDeltaTime { get; set; } = Host.FrameTime;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float time => (float)t;
		public static float fixedTime => (float)t;
		public static float timeSinceLevelLoad => (float)t;
		public static float unscaledTime => (float)ut;
		public static float realtimeSinceStartup => (float)ut;
		public static int frameCount => frame;
	}
}
