// Stand-in for Unity's assets and built-in components. No rendering and no sound: Renderer, Material, Camera,
// ParticleSystem, AudioSource keep their state only. Animation clips are art and missing: Animator keeps its parameters
// and sends the animation events that the start program's prefab list names for a trigger or state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string h) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
	}

	public class TextAsset : Object
	{
		readonly string m_text;
		public TextAsset(string text) { m_text = text; }
		public string text { get { return m_text; } }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(m_text); } }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>Reads the size from a PNG header; other bytes leave the texture as it was.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
		public void Apply() { }
	}
	public class Sprite : Object { }
	public class Shader : Object { public static Shader Find(string n) { return new Shader { name = n }; } }
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public Shader shader;
		public Material() { }
		public Material(Material m) { color = m.color; mainTexture = m.mainTexture; shader = m.shader; }
		public Material(Shader s) { shader = s; }
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public void SetColor(string n, Color c) { props[n] = c; if (n == "_Color") color = c; }
		public Color GetColor(string n) { object v; return props.TryGetValue(n, out v) ? (Color)v : color; }
		public void SetFloat(string n, float f) { props[n] = f; }
		public float GetFloat(string n) { object v; return props.TryGetValue(n, out v) ? (float)v : 0; }
		public void SetTextureOffset(string n, Vector2 o) { mainTextureOffset = o; }
		public void SetTextureScale(string n, Vector2 s) { mainTextureScale = s; }
		public bool HasProperty(string n) { return true; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_material;
		public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }
		public int sortingOrder;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
	public class TrailRenderer : Renderer { public float time; public void Clear() { } }
	public class LineRenderer : Renderer { public void SetPosition(int i, Vector3 p) { } public void SetVertexCount(int n) { } }
	public class Mesh : Object { }
	public class MeshFilter : Component { public Mesh mesh; }

	public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? FindObjectOfType<Camera>(); } }
		public float fieldOfView = 60;
		public bool orthographic = true;
		public float orthographicSize = 1;
		public int cullingMask = -1;
		public float depth;
		public Color backgroundColor;
		public CameraClearFlags clearFlags;
		// A plain mapping between the screen and the camera's view: the screen's height spans 2 * orthographicSize.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float k = 2 * orthographicSize / Screen.height;
			return transform.position + new Vector3((p.x - Screen.width / 2f) * k, (p.y - Screen.height / 2f) * k, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			float k = 2 * orthographicSize / Screen.height;
			Vector3 d = w - transform.position;
			return new Vector3(d.x / k + Screen.width / 2f, d.y / k + Screen.height / 2f, d.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
		public Vector3 WorldToViewportPoint(Vector3 w) { return ScreenToViewportPoint(WorldToScreenPoint(w)); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
	}
	public class Light : Behaviour { public float intensity = 1; public Color color = Color.white; }
	public static class RenderSettings { public static bool fog; }
	public class AudioListener : Behaviour { public static float volume = 1; }

	public class AudioClip : Object { public float length; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop, mute, playOnAwake;
		public bool isPlaying { get; private set; }
		/// <summary>What the source played, newest last (no sound here).</summary>
		public readonly List<string> Played = new List<string>();
		public void Play() { isPlaying = true; Played.Add(clip != null ? clip.name : ""); }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip c) { Played.Add(c != null ? c.name : ""); }
		public void PlayOneShot(AudioClip c, float v) { PlayOneShot(c); }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }
		public bool loop;
		public float duration = 1;
		public float startDelay;
		public bool playOnAwake = true;
		public float startSize = 1, startSpeed = 1, startLifetime = 1;
		public Color startColor = Color.white;
		public bool enableEmission = true;
		public void Play() { Play(true); }
		float played = float.NaN;		// when it was played on an active object (a prefab's play stands for play-on-awake: no end)
		public void Play(bool withChildren) { isPlaying = true; played = gameObject.activeInHierarchy ? Time.time : float.NaN; if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; if (withChildren) foreach (ParticleSystem p in Children()) p.isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Emit(int count) { }
		// a system that does not loop lives its duration and its particles' lifetime
		public bool IsAlive() { return isPlaying && (loop || float.IsNaN(played) || Time.time - played < duration + startLifetime); }
		public bool IsAlive(bool withChildren) { return IsAlive(); }
		IEnumerable<ParticleSystem> Children() { return GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this); }
	}

	public class RuntimeAnimatorController : Object { }
	public class AnimatorStateInfo
	{
		internal string state;
		internal float started;
		public float normalizedTime { get { return (Time.time - started) / Math.Max(length, 1e-3f); } }
		public float length = 1;
		public bool IsName(string name) { return state == name || state != null && state.EndsWith("." + name); }
		public int fullPathHash { get { return Animator.StringToHash(state ?? ""); } }
		public int shortNameHash { get { return fullPathHash; } }
	}

	/// <summary>An animation event the prefab list names: after a trigger or a state (Play, CrossFade, bool/int set) the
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
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1;
		public bool applyRootMotion;
		AnimatorStateInfo current = new AnimatorStateInfo();
		/// <summary>The cues the animator got (triggers, states), newest last.</summary>
		public readonly List<string> Cues = new List<string>();
		readonly List<KeyValuePair<float, AnimationEventSpec>> pending = new List<KeyValuePair<float, AnimationEventSpec>>();

		public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name) h = h * 31 + c; return h; } }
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
		public void SetTrigger(int id) { SetTrigger(Name(id)); }
		public void ResetTrigger(string n) { parameters[n] = false; }
		public void SetBool(string n, bool v) { if (v && !GetBool(n)) Cue(n); parameters[n] = v; }
		public void SetBool(int id, bool v) { SetBool(Name(id), v); }
		public bool GetBool(string n) { object v; return parameters.TryGetValue(n, out v) && (bool)v; }
		public void SetInteger(string n, int v) { parameters[n] = v; Cue(n + "=" + v); }
		public void SetInteger(int id, int v) { SetInteger(Name(id), v); }
		public int GetInteger(string n) { object v; return parameters.TryGetValue(n, out v) ? (int)v : 0; }
		public void SetFloat(string n, float v) { parameters[n] = v; }
		public float GetFloat(string n) { object v; return parameters.TryGetValue(n, out v) ? (float)v : 0; }
		public void Play(string state) { Play(state, -1, 0); }
		public void Play(string state, int layer) { Play(state, layer, 0); }
		public void Play(string state, int layer, float normalizedTime) { current = new AnimatorStateInfo { state = state, started = Time.time }; Cue(state); }
		public void CrossFade(string state, float t) { Play(state); }
		public void CrossFade(string state, float t, int layer) { Play(state); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return current; }
		public void Rebind() { parameters.Clear(); }
		// an Animator whose object goes inactive starts again from its defaults, its clips' events dropped (as in Unity)
		internal void Reset() { parameters.Clear(); pending.Clear(); current = new AnimatorStateInfo(); }
		readonly Dictionary<int, string> names = new Dictionary<int, string>();
		string Name(int id) { string n; return names.TryGetValue(id, out n) ? n : id.ToString(); }
	}
	// Sends an Animator's pending events each frame (added by the Animator when it has some).
	public class AnimatorEventRunner : MonoBehaviour
	{
		internal Animator animator;
		void Update() { if (animator != null) animator.RunEvents(); }
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public bool Play() { isPlaying = true; return true; }
		public bool Play(string n) { isPlaying = true; return true; }
		public void Stop() { isPlaying = false; }
		public bool IsPlaying(string n) { return isPlaying; }
		public void CrossFade(string n) { isPlaying = true; }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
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
		public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) { return Linear(t0, v0, t1, v1); }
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
		public Vector2 offsetMin, offsetMax, pivot = new Vector2(0.5f, 0.5f), anchorMin, anchorMax, anchoredPosition;
		public Vector2 sizeDelta { get { return rect.size; } set { rect.size = value; } }
	}
}
