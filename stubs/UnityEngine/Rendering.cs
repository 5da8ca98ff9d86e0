// Stand-in for the Unity engine: renderers, text, GUI styles, sprites and audio. Nothing is drawn or
// played; they hold their settings so that the game can read them back (and the host read the texts).
using System;

namespace UnityEngine
{
	/// <summary>
	/// These are plain property holders: only Renderer.isVisible, AudioClip.Create and
	/// AudioSource's play state work anything out from other values.
	/// </summary>
	public class Sprite : Object { }
	public class Texture2D : Object { }
	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		/// <summary>Enabled, active, and its position inside the main camera's view.</summary>
		public bool isVisible { get { var c = Camera.main; return enabled && !destroyed && Host.Live(go) && !(c is null) && c.Sees(transform.position); } }
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}
	public class MeshRenderer : Renderer { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1;
		public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
		public TextAlignment alignment { get; set; }
		public FontStyle fontStyle { get; set; }
		public Font font { get; set; }
		public bool richText { get; set; } = true;
	}

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
		public Texture2D background { get; set; }
	}
	[Serializable]
	public class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// Copies only these fields and the normal text colour, whereas Unity's copy constructor
		/// copies the whole style, backgrounds and margins included.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			alignment = other.alignment; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle;
			wordWrap = other.wordWrap; richText = other.richText; normal.textColor = other.normal.textColor;
		}
		public TextAnchor alignment { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; } = true;
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
		/// <summary>A blank clip of lengthSamples / frequency seconds.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}
	/// <summary>Plays nothing; isPlaying is true after Play while looping or until the clip's length has passed.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		[NonSerialized] bool playing;
		[NonSerialized] double started;
		public bool isPlaying => playing && (loop || !(clip is null) && Time.ut < started + clip.length);
		public void Play() { playing = true; started = Time.ut; }
		public void Stop() => playing = false;
		public void Pause() => playing = false;
		/// <summary>
		/// Does nothing, whereas Unity plays the clip once over whatever the source is already
		/// playing.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}
}
