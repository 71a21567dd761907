// Stand-in for Master Audio (Dark Tonic), a sound device: sound groups by name with volume, mute and pause; what plays is recorded, nothing is heard.
using System.Collections.Generic;
using UnityEngine;

public class MasterAudio : MonoBehaviour {
	public class SoundGroup {
		public string name;
		public float volume = 1f;
		public bool muted;
		public bool paused;
		// A fade under way: the volume moves to fadeTarget by fadeSpeed a second.
		internal float fadeTarget;
		internal float fadeSpeed;
	}

	public class PlayedSound {
		public string name;
		public float volumePercentage;
		public float? pitch;
		public float delaySoundTime;
		public bool stopped;
		// 1, or less while fading out.
		internal float fade = 1f;
		internal float fadeOutSpeed;

		/// <summary>
		/// The group's volume times the volume it was played at; 0 once stopped or while muted.
		/// </summary>
		public float Volume {
			get {
				SoundGroup group = GetGroup(name);
				if (stopped || group.muted) {
					return 0f;
				}
				return group.volume * volumePercentage * fade;
			}
		}
	}

	static readonly Dictionary<string, SoundGroup> groups = new Dictionary<string, SoundGroup>();

	/// <summary>
	/// Every sound played since the last reset, oldest first.
	/// </summary>
	public static readonly List<PlayedSound> Played = new List<PlayedSound>();

	static MasterAudio() {
		EngineHost.Resetting += () => {
			groups.Clear();
			Played.Clear();
		};
		EngineHost.FrameUpdate += StepFades;
	}

	/// <summary>
	/// A group is made the first time its name is used.
	/// </summary>
	public static SoundGroup GetGroup(string sType) {
		SoundGroup group;
		if (!groups.TryGetValue(sType, out group)) {
			group = new SoundGroup();
			group.name = sType;
			groups[sType] = group;
		}
		return group;
	}

	public static void PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f) {
		GetGroup(sType);
		PlayedSound sound = new PlayedSound();
		sound.name = sType;
		sound.volumePercentage = volumePercentage;
		sound.pitch = pitch;
		sound.delaySoundTime = delaySoundTime;
		Played.Add(sound);
	}

	public static void StopAllOfSound(string sType) {
		foreach (PlayedSound sound in Played) {
			if (sound.name == sType) {
				sound.stopped = true;
			}
		}
	}

	/// <summary>
	/// The group's playing sounds fade to silence over fadeTime seconds, then stop.
	/// </summary>
	public static void FadeOutAllOfSound(string sType, float fadeTime) {
		foreach (PlayedSound sound in Played) {
			if (sound.name == sType && !sound.stopped) {
				if (fadeTime <= 0f) {
					sound.stopped = true;
				} else {
					sound.fadeOutSpeed = 1f / fadeTime;
				}
			}
		}
	}

	public static float GetGroupVolume(string sType) {
		return GetGroup(sType).volume;
	}

	public static void SetGroupVolume(string sType, float volumeLevel) {
		SoundGroup group = GetGroup(sType);
		group.volume = volumeLevel;
		group.fadeSpeed = 0f;
	}

	/// <summary>
	/// The group's volume moves evenly to newVolume over fadeTime seconds (real time, so a fade
	/// goes on while the game is paused).
	/// </summary>
	public static void FadeSoundGroupToVolume(string sType, float newVolume, float fadeTime) {
		SoundGroup group = GetGroup(sType);
		if (fadeTime <= 0f) {
			SetGroupVolume(sType, newVolume);
			return;
		}
		group.fadeTarget = newVolume;
		group.fadeSpeed = Mathf.Abs(newVolume - group.volume) / fadeTime;
	}

	public static void MuteGroup(string sType) {
		GetGroup(sType).muted = true;
	}

	public static void UnmuteGroup(string sType) {
		GetGroup(sType).muted = false;
	}

	public static void PauseSoundGroup(string sType) {
		GetGroup(sType).paused = true;
	}

	public static void UnpauseSoundGroup(string sType) {
		GetGroup(sType).paused = false;
	}

	static void StepFades() {
		float deltaTime = Time.unscaledDeltaTime;
		foreach (SoundGroup group in groups.Values) {
			if (group.fadeSpeed > 0f) {
				group.volume = Mathf.MoveTowards(group.volume, group.fadeTarget, group.fadeSpeed * deltaTime);
				if (group.volume == group.fadeTarget) {
					group.fadeSpeed = 0f;
				}
			}
		}
		foreach (PlayedSound sound in Played) {
			if (sound.fadeOutSpeed > 0f && !sound.stopped) {
				sound.fade = Mathf.MoveTowards(sound.fade, 0f, sound.fadeOutSpeed * deltaTime);
				if (sound.fade == 0f) {
					sound.stopped = true;
				}
			}
		}
	}
}
