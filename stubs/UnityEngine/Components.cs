// Stand-in for Unity's assets and built-in components. No rendering and no sound: Renderer, Material, Camera,
// ParticleSystem, AudioSource keep their state only. Animation clips are art and missing: Animator keeps its parameters
// and sends the animation events that the start program's prefab list names for a trigger or state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string h) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type t) { m_Type0 = t; }
	}

	public class TextAsset : Object
	{
		readonly string m_text;
		public TextAsset(string text) { m_text = text; }
		public string text { get { return m_text; } }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>Reads the size from a PNG header; other bytes leave the texture as it was.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}
	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public Material() { }
		/// <summary>
		/// The property name is ignored: offset and scale always land on the main texture, unlike
		/// Unity.
		/// </summary>
		public void SetTextureOffset(string n, Vector2 o) { mainTextureOffset = o; }
		public void SetTextureScale(string n, Vector2 s) { mainTextureScale = s; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_material;
		public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
		/// <summary>
		/// Keeps one material: a set array's other slots are dropped, where Unity keeps each slot.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class Camera : Behaviour
	{
		/// <summary>
		/// Falls back to any camera when none is tagged MainCamera, where Unity gives null.
		/// </summary>
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? FindObjectOfType<Camera>(); } }
		public float orthographicSize = 1;
		public int cullingMask = -1;
		// A plain mapping between the screen and the camera's view: the screen's height spans 2 * orthographicSize.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// Treats every camera as orthographic and unrotated; Unity uses its projection and
			// rotation.
			float k = 2 * orthographicSize / Screen.height;
			return transform.position + new Vector3((p.x - Screen.width / 2f) * k, (p.y - Screen.height / 2f) * k, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			float k = 2 * orthographicSize / Screen.height;
			Vector3 d = w - transform.position;
			return new Vector3(d.x / k + Screen.width / 2f, d.y / k + Screen.height / 2f, d.z);
		}
	}
	public static class RenderSettings { public static bool fog; }

	public class AudioClip : Object
	{
		AudioClip() { }
		/// <summary>A silent clip of that name.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name }; }
	}
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, playOnAwake;
		public bool isPlaying { get; private set; }
		/// <summary>What the source played, newest last (no sound here).</summary>
		public readonly List<string> Played = new List<string>();
		public void Play() { isPlaying = true; Played.Add(clip != null ? clip.name : ""); }
		public void PlayOneShot(AudioClip c) { Played.Add(c != null ? c.name : ""); }
		public void PlayOneShot(AudioClip c, float v) { PlayOneShot(c); }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool loop;
		public float duration = 1;
		public float startLifetime = 1;
		public void Play() { Play(true); }
		float played = float.NaN;		// when it was played on an active object (a prefab's play stands for play-on-awake: no end)
		public void Play(bool withChildren) { isPlaying = true; played = gameObject.activeInHierarchy ? Time.time : float.NaN; if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; if (withChildren) foreach (ParticleSystem p in Children()) p.isPlaying = false; }
		// a system that does not loop lives its duration and its particles' lifetime
		public bool IsAlive() { return isPlaying && (loop || float.IsNaN(played) || Time.time - played < duration + startLifetime); }
		/// <summary>
		/// withChildren is ignored; in Unity, true also counts living children.
		/// </summary>
		public bool IsAlive(bool withChildren) { return IsAlive(); }
		IEnumerable<ParticleSystem> Children() { return GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this); }
	}

	/// <summary>An animation event the prefab list names: after a trigger or a state (a bool or int set) the
	/// Animator sends the message to its object after the delay, as the missing clip would.</summary>
	public class AnimationEventSpec
	{
		public string Cue, Message;
		public float Delay;
		public object Argument;
		public AnimationEventSpec(string cue, float delay, string message, object argument = null) { Cue = cue; Delay = delay; Message = message; Argument = argument; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public List<AnimationEventSpec> Events = new List<AnimationEventSpec>();
		/// <summary>The cues the animator got (triggers, states), newest last.</summary>
		public readonly List<string> Cues = new List<string>();
		readonly List<KeyValuePair<float, AnimationEventSpec>> pending = new List<KeyValuePair<float, AnimationEventSpec>>();

		// a clip's events belong to it: its cue coming again starts it anew, and "death" leads from any state into the death
		// clip; what the state left had pending is dropped
		void Cue(string cue)
		{
			Cues.Add(cue);
			pending.RemoveAll(p => p.Value.Cue == cue || cue == "death");
			foreach (AnimationEventSpec e in Events.Where(e => e.Cue == cue)) pending.Add(new KeyValuePair<float, AnimationEventSpec>(Time.time + e.Delay, e));
			if (pending.Count > 0 && gameObject.GetComponent<AnimatorEventRunner>() == null) gameObject.AddComponent<AnimatorEventRunner>().animator = this;
		}
		internal void RunEvents()
		{
			foreach (KeyValuePair<float, AnimationEventSpec> p in pending.Where(p => p.Key <= Time.time).ToList())
			{
				pending.Remove(p);
				if (enabled && gameObject.activeInHierarchy) gameObject.SendMessage(p.Value.Message, p.Value.Argument, SendMessageOptions.DontRequireReceiver);
			}
		}
		public void SetTrigger(string n) { parameters[n] = true; Cue(n); }
		public void SetBool(string n, bool v) { if (v && !GetBool(n)) Cue(n); parameters[n] = v; }
		public bool GetBool(string n) { object v; return parameters.TryGetValue(n, out v) && (bool)v; }
		public void SetInteger(string n, int v) { parameters[n] = v; Cue(n + "=" + v); }
		// an Animator whose object goes inactive starts again from its defaults, its clips' events dropped (as in Unity)
		internal void Reset() { parameters.Clear(); pending.Clear(); }
	}
	// Sends an Animator's pending events each frame (added by the Animator when it has some).
	public class AnimatorEventRunner : MonoBehaviour
	{
		internal Animator animator;
		void Update() { if (animator != null) animator.RunEvents(); }
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
		/// <summary>
		/// Straight lines between keys; Unity follows each key's tangents.
		/// </summary>
		public float Evaluate(float t)
		{
			if (keys == null || keys.Length == 0) return t;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / Math.Max(keys[i].time - keys[i - 1].time, 1e-6f));
			return keys[keys.Length - 1].value;
		}
	}

	public class RectTransform : Transform
	{
		public Rect rect = new Rect(0, 0, 100, 100);
		public Vector2 offsetMin, offsetMax, pivot = new Vector2(0.5f, 0.5f), anchoredPosition;
	}
}
