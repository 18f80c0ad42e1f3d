using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game's sound: one music track and the effects, played by AudioSources on a hidden object made on first use
/// (kept across scenes). Music and effects are each on (volume 1) or off (volume 0); the two switches are the settings'
/// GameData.BGMPlay and GameData.EffectPlay, so they are kept across starts and the lobby's toggles (LobbyGUIManager)
/// and the settings panel (SettingPanel) change the same values.
/// </summary>
public static class AudioManager {

	// The hidden object's component: plays delayed effects, and stops or resumes the music when its switch changes
	// (SettingPanel switches GameData.BGMPlay directly).
	class AudioPlayer : MonoBehaviour {
		public AudioSource bgmSource;
		public AudioSource effectSource;

		void Update() {
			// Runs every frame, so music switched on through GameData.BGMPlay directly still
			// starts here. Only a looping track restarts; a one-off track that ended stays ended.
			if(BgmVolume <= 0f) {
				if(bgmSource.isPlaying) {
					bgmSource.Stop();
				}
			} else if(!bgmSource.isPlaying && bgmSource.loop && bgmSource.clip != null) {
				// The volume is set before Play because the source may still hold 0 from when
				// music was off.
				bgmSource.volume = BgmVolume;
				bgmSource.Play();
			}
		}

		public IEnumerator PlayEffectDelayed(AudioClip clip, float delay) {
			yield return new WaitForSeconds(delay);
			PlayEffect(clip);
		}
	}

	private static AudioPlayer player;
	private static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	public static float BgmVolume {
		get {
			return GameData.BGMPlay ? 1f : 0f;
		}
		set {
			// Any positive value means on, and the volume follows the stored switch, not value, so
			// 0.3 plays at 1.
			GameData.BGMPlay = value > 0f;
			AudioPlayer p = GetPlayer();
			p.bgmSource.volume = BgmVolume;
			if(BgmVolume <= 0f) {
				p.bgmSource.Stop();
			} else if(!p.bgmSource.isPlaying && p.bgmSource.loop && p.bgmSource.clip != null) {
				p.bgmSource.Play();
			}
		}
	}

	public static float EffectVolume {
		get {
			return GameData.EffectPlay ? 1f : 0f;
		}
		set {
			GameData.EffectPlay = value > 0f;
			GetPlayer().effectSource.volume = EffectVolume;
		}
	}

	// Plays a music track; the same track already playing goes on. With music off the track is kept and starts when music is switched on.
	public static void BGMAudioPlay(string name, bool loop) {
		AudioPlayer p = GetPlayer();
		AudioClip clip = GetClip(name);
		// The same clip with the same loop setting already playing: returning keeps it from
		// starting over.
		if(p.bgmSource.isPlaying && p.bgmSource.clip == clip && p.bgmSource.loop == loop) {
			return;
		}
		p.bgmSource.Stop();
		p.bgmSource.clip = clip;
		p.bgmSource.loop = loop;
		p.bgmSource.volume = BgmVolume;
		if(BgmVolume > 0f) {
			p.bgmSource.Play();
		}
	}

	// Plays an effect once, after delay seconds; nothing with effects off.
	public static void EffectAudioPlay(string name, float delay = 0f) {
		if(EffectVolume <= 0f) {
			return;
		}
		AudioPlayer p = GetPlayer();
		AudioClip clip = GetClip(name);
		if(delay > 0f) {
			p.StartCoroutine(p.PlayEffectDelayed(clip, delay));
		} else {
			PlayEffect(clip);
		}
	}

	/// <summary>
	/// Effects are checked again here because a delayed effect can fire after effects were switched
	/// off.
	/// </summary>
	private static void PlayEffect(AudioClip clip) {
		if(EffectVolume <= 0f) {
			return;
		}
		AudioPlayer p = GetPlayer();
		p.effectSource.volume = EffectVolume;
		// PlayOneShot lets several effects overlap on the one source.
		p.effectSource.PlayOneShot(clip, EffectVolume);
	}

	// The clip of this name from Resources; a clip that is not there is a silent clip of that name.
	private static AudioClip GetClip(string name) {
		AudioClip clip;
		// A cached clip that Unity has destroyed compares equal to null, so it is loaded again.
		if(clips.TryGetValue(name, out clip) && clip != null) {
			return clip;
		}
		clip = Resources.Load<AudioClip>(name);
		if(clip == null) {
			// One sample, one channel, 44100 Hz. It is cached, so a missing name is looked up in
			// Resources only once.
			clip = AudioClip.Create(name, 1, 1, 44100, false);
		}
		clips[name] = clip;
		return clip;
	}

	// The hidden "AudioManager" object with its "BGM" and "Effect" sources, made on first use and again if it was destroyed.
	private static AudioPlayer GetPlayer() {
		// Unity's null check is also true after the object was destroyed, so the object and both
		// sources are made anew.
		if(player != null) {
			return player;
		}
		GameObject go = new GameObject("AudioManager");
		go.hideFlags = HideFlags.HideInHierarchy;
		Object.DontDestroyOnLoad(go);
		player = go.AddComponent<AudioPlayer>();

		GameObject bgm = new GameObject("BGM");
		bgm.transform.parent = go.transform;
		player.bgmSource = bgm.AddComponent<AudioSource>();
		player.bgmSource.playOnAwake = false;

		GameObject effect = new GameObject("Effect");
		effect.transform.parent = go.transform;
		player.effectSource = effect.AddComponent<AudioSource>();
		player.effectSource.playOnAwake = false;
		return player;
	}
}
