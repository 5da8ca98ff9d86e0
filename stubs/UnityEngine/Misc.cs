// Stand-in for the Unity engine: Debug, Application, SystemInfo, Random, attributes, Analytics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Prints through Host.Log.</summary>
	public static class Debug
	{
		public static bool isDebugBuild => true;
		public static void Log(object message) => Host.Log(message?.ToString() ?? "Null");
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Log("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Log("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception exception) => Log("Exception: " + exception);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static bool isPlaying => true;
		public static bool isEditor => false;
		/// <summary>
		/// Fixed at Android here, whereas Unity reports the platform it actually runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>Saves PlayerPrefs (as Unity does on quit) and stops the host loop.</summary>
		public static void Quit() { Debug.Log("Application.Quit"); PlayerPrefs.Save(); Host.QuitRequested = true; }
		/// <summary>
		/// Only logs the URL; Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
		public static void CaptureScreenshot(string filename) => Debug.Log("Application.CaptureScreenshot: " + filename);
		public static void CaptureScreenshot(string filename, int superSize) => CaptureScreenshot(filename);
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => PlayerPrefs.DeviceId();
		public static string deviceModel => "Stand-in";
	}

	/// <summary>Seeded System.Random (Host.Reset seeds it): Range(int) excludes max, Range(float) includes it.</summary>
	public static class Random
	{
		static System.Random rng = new System.Random(1);
		public static void InitState(int seed) => rng = new System.Random(seed);
		/// <summary>
		/// NextDouble stays below 1, so this never reaches 1.0, which Unity's inclusive value can
		/// return.
		/// </summary>
		public static float value => (float)rng.NextDouble();
		/// <summary>
		/// When max is below min this stub always returns min, while Unity still picks a number
		/// between the two.
		/// </summary>
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static Vector2 insideUnitCircle
		{
			get { double a = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(rng.NextDouble()); return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a))); }
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	public abstract class PropertyAttribute : Attribute { }
	public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height = 8) { } }
	public class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}
	public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	/// <summary>Prints the event and its data.</summary>
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics: " + customEventName + (eventData == null ? "" : " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}"));
			return AnalyticsResult.Ok;
		}
	}
}
