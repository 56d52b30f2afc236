// Stand-in for the Unity engine (UnityEngine): cameras, sound, animation, materials, lights and gizmos
// are placeholders that keep their state; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 13 }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationBlendMode { Blend, Additive }
	public enum LightRenderMode { Auto, ForcePixel, ForceVertex }
	public enum RenderingPath { UsePlayerSettings, VertexLit, Forward, DeferredLighting }
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderingPath renderingPath;
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		private bool playing;
		private float startedAt;

		// Playing until the clip's length has passed, unless it loops.
		public bool isPlaying
		{
			get
			{
				if (playing && !loop && clip != null && Time.time - startedAt >= clip.length) playing = false;
				return playing;
			}
		}
		public float time { get { return isPlaying ? Time.time - startedAt : 0f; } }
		public void Play() { playing = true; startedAt = Time.time; }
		public void Play(ulong delay) { Play(); }
		/// <summary>
		/// Plays any clip already set rather than C, unlike Unity, which plays C without changing
		/// clip.
		/// </summary>
		public void PlayOneShot(AudioClip c) { clip = clip ?? c; Play(); }
		public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f, weight, time, length;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
	}

	public class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;
		public bool playAutomatically = true;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				// An unknown name makes a new empty state in this stub, whereas Unity returns
				// null.
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name };
				return s;
			}
		}
		public bool isPlaying
		{
			get { foreach (AnimationState s in states.Values) if (s.enabled) return true; return false; }
		}
		public void AddClip(AnimationClip c, string name) { this[name].clip = c; }
		public bool IsPlaying(string name) { AnimationState s; return states.TryGetValue(name, out s) && s.enabled; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			foreach (AnimationState s in states.Values) if (s.layer == this[name].layer) s.enabled = false;
			this[name].enabled = true;
			this[name].weight = 1f;
			return true;
		}
		public void CrossFade(string name) { Play(name); }
		/// <summary>
		/// Switches at once and ignores FADELENGTH, where Unity fades over it.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }
		// Blends NAME to TARGETWEIGHT (at once), leaving the other states as they are.
		public void Blend(string name, float targetWeight) { if (targetWeight > 0f) this[name].enabled = true; this[name].weight = targetWeight; }
		public void Stop() { foreach (AnimationState s in states.Values) s.enabled = false; }
		public void Stop(string name) { this[name].enabled = false; }
		public void Rewind() { foreach (AnimationState s in states.Values) s.time = 0f; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class RenderTexture : Texture { }

	public class Shader : Object
	{
		public bool isSupported = true;
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public HideFlags hideFlags;
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public void SetTexture(string name, Texture value) { values[name] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material((Shader)null);
	}

	public class MeshRenderer : Renderer { }

	public class Light : Behaviour
	{
		public LightRenderMode renderMode;
		public Color color = Color.white;
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects = true;
	}

	public static class Graphics
	{
		/// <summary>
		/// Does nothing in this stub, whereas Unity renders SOURCE into DEST through MAT.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawCube(Vector3 c, Vector3 s) { }
		public static void DrawWireCube(Vector3 c, Vector3 s) { }
		public static void DrawSphere(Vector3 c, float r) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
	}
}

namespace UnityEngine
{
	public class GUIContent
	{
		public string text = "";
		public Texture image;
	}
}
