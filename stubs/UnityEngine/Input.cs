// Stand-in for the Unity engine: Input (fed by the host), Screen, Camera, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2
	}

	/// <summary>Pointer and keys as the host sets them; a press or release shows as Down/Up for exactly one frame.</summary>
	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool held, down, up, pendDown, pendUp;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>(),
			pendKeys = new HashSet<KeyCode>(), pendKeysUp = new HashSet<KeyCode>();
		internal static void Reset() { mouse = Vector3.zero; held = down = up = pendDown = pendUp = false; keys.Clear(); keysDown.Clear(); keysUp.Clear(); pendKeys.Clear(); pendKeysUp.Clear(); }
		internal static void BeginFrame()
		{
			down = pendDown; up = pendUp; pendDown = pendUp = false;
			keysDown.UnionWith(pendKeys); keysUp.UnionWith(pendKeysUp); pendKeys.Clear(); pendKeysUp.Clear();
		}
		internal static void EndFrame() { down = up = false; keysDown.Clear(); keysUp.Clear(); }

		public static Vector3 mousePosition => mouse;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetKey(KeyCode key) => keys.Contains(key) || key == KeyCode.Mouse0 && held;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key) || key == KeyCode.Mouse0 && down;
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key) || key == KeyCode.Mouse0 && up;
		public static bool anyKey => held || keys.Count > 0;
		public static bool anyKeyDown => down || keysDown.Count > 0;
		public static int touchCount => 0;
		public static bool multiTouchEnabled { get; set; } = true;
	}

	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
		public static int sleepTimeout { get; set; }
	}

	/// <summary>Orthographic camera at its transform position; the view is orthographicSize high each way
	/// from the centre and aspect times that wide (19.2 x 10.8 units with the defaults).</summary>
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5.4f;
		public float aspect => (float)Screen.width / Screen.height;
		public Color backgroundColor { get; set; } = Color.black;
		/// <summary>The first active, enabled Camera in the scene.</summary>
		public static Camera main
		{
			get { foreach (var c in Host.comps) if (c is Camera k && k.en && !k.destroyed && Host.Live(k.go)) return k; return null; }
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			var c = transform.position;
			float h = orthographicSize, w = h * aspect;
			return new Vector3(c.x + (s.x / Screen.width * 2 - 1) * w, c.y + (s.y / Screen.height * 2 - 1) * h, c.z + s.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) => ToScreen(p, transform.position, orthographicSize);
		public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
		/// <summary>World to screen through a camera at c of half-height h (Camera.main, or a default one at the origin).</summary>
		internal static Vector3 ToScreen(Vector3 p, Vector3 c, float h)
		{
			float w = h * Screen.width / Screen.height;
			return new Vector3(((p.x - c.x) / w + 1) / 2 * Screen.width, ((p.y - c.y) / h + 1) / 2 * Screen.height, p.z - c.z);
		}
		internal static Vector3 ToScreen(Vector3 p) { var m = main; return m is null ? ToScreen(p, Vector3.zero, 5.4f) : m.WorldToScreenPoint(p); }
		internal bool Sees(Vector3 p) { var v = WorldToViewportPoint(p); return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1; }
	}
}
