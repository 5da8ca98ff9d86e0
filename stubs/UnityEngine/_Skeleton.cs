using System; using System.Collections; using System.Collections.Generic;
namespace UnityEngine {
	public class AnchoredJoint2D : Behaviour {
		public Vector2 anchor { get; set; }
	}
	public class AnimationCurve {
		public float Evaluate(float time) { return default; }
	}
	public class Animator : Behaviour {
		public float speed { get; set; }
		public bool GetBool(string name) { return default; }
		public void SetBool(string name, bool value) { }
		public void SetFloat(string name, float value) { }
		public void SetTrigger(string name) { }
	}
	public static class Application {
		public static void CaptureScreenshot(string filename) { }
		public static void OpenURL(string url) { }
		public static void Quit() { }
	}
	public class AudioSource : Behaviour {
		public bool loop { get; set; }
	}
	public class Behaviour : Component {
		public bool enabled { get; set; }
	}
	public class Camera : Behaviour {
		public static Camera main { get; set; }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return default; }
	}
	public class Collider2D : Behaviour {
		public bool OverlapPoint(Vector2 point) { return default; }
	}
	public class Collision2D {
		public ContactPoint2D[] contacts { get; set; }
		public GameObject gameObject { get; set; }
		public Transform transform { get; set; }
	}
	public struct Color {
		public float a;
		public float b;
		public float g;
		public float r;
		public static Color black => default;
		public static Color white => default;
		public static Color yellow => default;
		public static Color Lerp(Color a, Color b, float t) { return default; }
		public static bool operator ==(Color lhs, Color rhs) { return default; }
		public static bool operator !=(Color lhs, Color rhs) { return default; }
		public static Color operator *(Color a, float b) { return default; }
	}
	public class Component : Object {
		public GameObject gameObject { get; set; }
		public Transform transform { get; set; }
		public T GetComponent<T>() { return default; }
		public T GetComponentInChildren<T>() { return default; }
		public T GetComponentInParent<T>() { return default; }
		public T[] GetComponentsInChildren<T>() { return default; }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return default; }
	}
	public struct ContactPoint2D {
		public Vector2 normal => default;
		public Vector2 point => default;
	}
	public static class Debug {
		public static void Log(object message) { }
	}
	public class DistanceJoint2D : AnchoredJoint2D {
	}
	public class Font : Object {
	}
	public class GUIStyle {
		public GUIStyle() { }
		public TextAnchor alignment { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; }
		public bool wordWrap { get; set; }
	}
	public class GUIStyleState {
		public Color textColor { get; set; }
	}
	public class GameObject : Object {
		public bool activeInHierarchy { get; set; }
		public bool activeSelf { get; set; }
		public GameObject gameObject { get; set; }
		public int layer { get; set; }
		public Transform transform { get; set; }
		public T AddComponent<T>() { return default; }
		public static GameObject Find(string name) { return default; }
		public T GetComponent<T>() { return default; }
		public T GetComponentInChildren<T>() { return default; }
		public T GetComponentInParent<T>() { return default; }
		public T[] GetComponentsInChildren<T>() { return default; }
		public void SetActive(bool value) { }
	}
	public class HideInInspector : System.Attribute {
	}
	public static class Input {
		public static Vector3 mousePosition { get; set; }
		public static bool GetKeyDown(KeyCode key) { return default; }
		public static bool GetMouseButton(int button) { return default; }
		public static bool GetMouseButtonDown(int button) { return default; }
		public static bool GetMouseButtonUp(int button) { return default; }
	}
	public enum KeyCode { Escape, F2 }
	public static class Mathf {
		public const float Rad2Deg = 0;
		public static float Abs(float f) { return default; }
		public static float Atan2(float y, float x) { return default; }
		public static float Clamp(float value, float min, float max) { return default; }
		public static int Clamp(int value, int min, int max) { return default; }
		public static float Lerp(float a, float b, float t) { return default; }
		public static float LerpAngle(float a, float b, float t) { return default; }
		public static float Max(float a, float b) { return default; }
		public static float Min(float a, float b) { return default; }
		public static int Min(int a, int b) { return default; }
	}
	public class MonoBehaviour : Behaviour {
		public void InvokeRepeating(string methodName, float time, float repeatRate) { }
		public Coroutine StartCoroutine(string methodName) { return default; }
		public Coroutine StartCoroutine(string methodName, object value) { return default; }
		public Coroutine StartCoroutine(IEnumerator routine) { return default; }
		public void StopAllCoroutines() { }
		public void StopCoroutine(string methodName) { }
	}
	public class Object {
		public string name { get; set; }
		public static void Destroy(Object obj) { }
		public static void DontDestroyOnLoad(Object target) { }
		public static Object FindObjectOfType(Type type) { return default; }
		public static T[] FindObjectsOfType<T>() { return default; }
		public static T Instantiate<T>(T original) { return default; }
		public static bool operator ==(Object x, Object y) { return default; }
		public static bool operator !=(Object x, Object y) { return default; }
		public static implicit operator bool(Object exists) { return default; }
	}
	public static class Physics2D {
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return default; }
		public static Collider2D OverlapPoint(Vector2 point) { return default; }
	}
	public static class PlayerPrefs {
		public static void DeleteAll() { }
		public static string GetString(string key) { return default; }
		public static bool HasKey(string key) { return default; }
		public static void Save() { }
		public static void SetString(string key, string value) { }
	}
	public class PolygonCollider2D : Collider2D {
	}
	public struct Quaternion {
		public Vector3 eulerAngles => default;
		public static Quaternion identity => default;
		public static Quaternion Euler(Vector3 euler) { return default; }
		public static Vector3 operator *(Quaternion rotation, Vector3 point) { return default; }
	}
	public static class Random {
		public static int Range(int min, int max) { return default; }
		public static float Range(float min, float max) { return default; }
	}
	public class Renderer : Component {
		public bool isVisible { get; set; }
	}
	public class Rigidbody2D : Component {
		public float gravityScale { get; set; }
		public Vector2 position { get; set; }
		public bool simulated { get; set; }
		public Vector2 velocity { get; set; }
		public void MovePosition(Vector2 position) { }
	}
	public static class Screen {
		public static int height { get; set; }
		public static int width { get; set; }
	}
	public class SpriteRenderer : Renderer {
		public Color color { get; set; }
	}
	public static class SystemInfo {
		public static string deviceUniqueIdentifier { get; set; }
	}
	public enum TextAnchor { MiddleCenter }
	public class TextMesh : Component {
		public Color color { get; set; }
	}
	public static class Time {
		public static float deltaTime { get; set; }
		public static float timeScale { get; set; }
	}
	public class Transform : Component {
		public int childCount { get; set; }
		public Vector3 eulerAngles { get; set; }
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; }
		public Vector3 localScale { get; set; }
		public Vector3 lossyScale { get; set; }
		public Transform parent { get; set; }
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; }
		public Transform Find(string n) { return default; }
		public Transform FindChild(string n) { return default; }
		public Transform GetChild(int index) { return default; }
		public void Rotate(Vector3 eulers) { }
	}
	public struct Vector2 {
		public Vector2(float x, float y) { this.x=x; this.y=y; }
		public float x;
		public float y;
		public float magnitude => default;
		public Vector2 normalized => default;
		public static Vector2 zero => default;
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return default; }
		public void Set(float newX, float newY) { }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return default; }
		public static bool operator ==(Vector2 a, Vector2 b) { return default; }
		public static bool operator !=(Vector2 a, Vector2 b) { return default; }
		public static Vector2 operator *(Vector2 a, float d) { return default; }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return default; }
		public static implicit operator Vector2(Vector3 v) { return default; }
		public static implicit operator Vector3(Vector2 v) { return default; }
	}
	public struct Vector3 {
		public Vector3(float x, float y, float z) { this.x=x; this.y=y; this.z=z; }
		public float x;
		public float y;
		public float z;
		public static Vector3 down => default;
		public static Vector3 forward => default;
		public static Vector3 left => default;
		public float magnitude => default;
		public Vector3 normalized => default;
		public static Vector3 one => default;
		public static Vector3 right => default;
		public static Vector3 up => default;
		public static Vector3 zero => default;
		public static float Angle(Vector3 from, Vector3 to) { return default; }
		public static Vector3 Cross(Vector3 lhs, Vector3 rhs) { return default; }
		public static float Dot(Vector3 lhs, Vector3 rhs) { return default; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return default; }
		public static Vector3 Reflect(Vector3 inDirection, Vector3 inNormal) { return default; }
		public void Set(float newX, float newY, float newZ) { }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return default; }
		public static bool operator ==(Vector3 a, Vector3 b) { return default; }
		public static bool operator !=(Vector3 a, Vector3 b) { return default; }
		public static Vector3 operator *(Vector3 a, float d) { return default; }
		public static Vector3 operator *(float d, Vector3 a) { return default; }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return default; }
	}
	public class WaitForSeconds {
		public WaitForSeconds(float seconds) { }
	}
	public class Coroutine {
	}
	public class YieldInstruction {}
}
namespace UnityEngine.Analytics { public enum AnalyticsResult { Ok } 
	public static class Analytics {
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) { return default; }
	}
}namespace UnityEngine {
	public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } }
	public class CircleCollider2D : Collider2D { public float radius { get; set; } }
	public class AudioListener : Behaviour { }
	public partial class SceneExtras { }
}
