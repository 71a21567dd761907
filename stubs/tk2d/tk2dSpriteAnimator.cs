// Stand-in for 2D Toolkit (tk2d): the sprite animator, which plays clips from its library on the frame loop (scaled time).
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour {
	// Placeholder clips, for names the library lacks (the art is missing): a few blank frames played
	// once, so AnimationCompleted still fires and callers waiting on it go on.
	const int PlaceholderFrames = 4;
	const float PlaceholderFps = 12f;

	public tk2dSpriteAnimation Library;
	public int DefaultClipId;
	// Set on the prefab: the default clip starts on Start.
	public bool playAutomatically;

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	[NonSerialized] tk2dSpriteAnimationClip currentClip;
	[NonSerialized] int currentFrame;
	// Play position in frames: it grows by the clip's fps each second.
	[NonSerialized] float clipTime;
	[NonSerialized] float clipFps;
	[NonSerialized] bool playing;
	// Counts the starts, so a callback that starts another clip ends the steps of the old one.
	[NonSerialized] int starts;
	[NonSerialized] Dictionary<string, tk2dSpriteAnimationClip> placeholders;

	public tk2dSpriteAnimationClip DefaultClip {
		get {
			if (Library != null && DefaultClipId >= 0 && DefaultClipId < Library.clips.Length) {
				return Library.clips[DefaultClipId];
			}
			return null;
		}
	}

	public tk2dSpriteAnimationClip CurrentClip {
		get { return currentClip; }
	}

	public int CurrentFrame {
		get { return currentFrame; }
	}

	/// <summary>
	/// The frame rate the current clip plays at; set on every start from the clip's fps.
	/// </summary>
	public float ClipFps {
		get { return clipFps; }
		set { clipFps = value; }
	}

	public tk2dBaseSprite Sprite {
		get { return GetComponent<tk2dBaseSprite>(); }
	}

	#region Play
	/// <summary>
	/// Plays the current clip, or the default clip when none has played yet.
	/// </summary>
	public void Play() {
		PlayClip(ClipOrDefault());
	}

	public void Play(string name) {
		PlayClip(ClipByName(name));
	}

	/// <summary>
	/// Starts the clip from its first frame; a clip that is already playing goes on undisturbed.
	/// </summary>
	void PlayClip(tk2dSpriteAnimationClip clip) {
		if (clip == currentClip && playing) {
			return;
		}
		Begin(clip, 0f);
	}

	/// <summary>
	/// Starts the current (or default) clip again, clipStartTime seconds in.
	/// </summary>
	public void PlayFrom(float clipStartTime) {
		tk2dSpriteAnimationClip clip = ClipOrDefault();
		Begin(clip, clipStartTime * clip.fps);
	}

	/// <summary>
	/// Starts the current (or default) clip again at the given frame.
	/// </summary>
	public void PlayFromFrame(int frame) {
		Begin(ClipOrDefault(), frame);
	}

	/// <summary>
	/// Shows a frame of the current (or default) clip, wrapping past its end, without starting or
	/// stopping play; the frame's event fires.
	/// </summary>
	public void SetFrame(int currFrame) {
		currentClip = ClipOrDefault();
		int count = currentClip.frames.Length;
		if (count == 0) {
			return;
		}
		int frame = ((currFrame % count) + count) % count;
		clipTime = frame;
		EnterFrame(frame);
	}

	public void Stop() {
		playing = false;
	}

	public void StopAndResetFrame() {
		playing = false;
		if (currentClip != null && currentClip.frames.Length > 0) {
			clipTime = 0f;
			ShowFrame(0);
		}
	}
	#endregion

	void Start() {
		if (playAutomatically) {
			Play();
		}
	}

	void Update() {
		if (!playing || currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single) {
			return;
		}
		tk2dSpriteAnimationClip clip = currentClip;
		if (clip.frames.Length == 0 && clip.wrapMode != tk2dSpriteAnimationClip.WrapMode.Once) {
			return;
		}
		int start = starts;
		int before = (int)clipTime;
		clipTime += Time.deltaTime * clipFps;
		int after = (int)clipTime;
		// Each frame passed over is entered in turn, so none of their events is missed.
		for (int step = before + 1; step <= after && playing && start == starts; step++) {
			if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && step >= clip.frames.Length) {
				playing = false;
				if (AnimationCompleted != null) {
					AnimationCompleted(this, clip);
				}
				return;
			}
			EnterFrame(FrameAt(clip, step));
		}
	}

	void Begin(tk2dSpriteAnimationClip clip, float startTime) {
		currentClip = clip;
		clipFps = clip.fps;
		clipTime = Mathf.Max(0f, startTime);
		playing = true;
		starts++;
		int count = clip.frames.Length;
		if (count == 0) {
			return;
		}
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && clipTime >= count) {
			clipTime = count - 1;
		}
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single) {
			clipTime = 0f;
		}
		EnterFrame(FrameAt(clip, (int)clipTime));
	}

	// The frame shown at a step (a whole number of frame times) into the clip.
	static int FrameAt(tk2dSpriteAnimationClip clip, int step) {
		int count = clip.frames.Length;
		switch (clip.wrapMode) {
			case tk2dSpriteAnimationClip.WrapMode.LoopSection:
				int loopStart = Mathf.Clamp(clip.loopStart, 0, count - 1);
				if (step < count) {
					return step;
				}
				return loopStart + (step - loopStart) % (count - loopStart);
			case tk2dSpriteAnimationClip.WrapMode.PingPong:
				if (count < 2) {
					return 0;
				}
				int period = 2 * count - 2;
				int k = step % period;
				return k < count ? k : period - k;
			case tk2dSpriteAnimationClip.WrapMode.Once:
				return Mathf.Min(step, count - 1);
			case tk2dSpriteAnimationClip.WrapMode.Single:
				return 0;
			default:
				return step % count;
		}
	}

	void EnterFrame(int frame) {
		ShowFrame(frame);
		tk2dSpriteAnimationFrame f = currentClip.frames[frame];
		if (f.triggerEvent && AnimationEventTriggered != null) {
			AnimationEventTriggered(this, currentClip, frame);
		}
	}

	void ShowFrame(int frame) {
		currentFrame = frame;
		tk2dBaseSprite sprite = Sprite;
		if (sprite != null) {
			sprite.SetSprite(currentClip.frames[frame].spriteId);
		}
	}

	tk2dSpriteAnimationClip ClipOrDefault() {
		if (currentClip != null) {
			return currentClip;
		}
		tk2dSpriteAnimationClip clip = DefaultClip;
		return clip != null ? clip : Placeholder("");
	}

	tk2dSpriteAnimationClip ClipByName(string name) {
		tk2dSpriteAnimationClip clip = Library != null ? Library.GetClipByName(name) : null;
		return clip != null ? clip : Placeholder(name);
	}

	// One placeholder a name, kept, so playing the same name again finds the clip already playing.
	tk2dSpriteAnimationClip Placeholder(string name) {
		if (name == null) {
			name = "";
		}
		if (placeholders == null) {
			placeholders = new Dictionary<string, tk2dSpriteAnimationClip>();
		}
		tk2dSpriteAnimationClip clip;
		if (!placeholders.TryGetValue(name, out clip)) {
			clip = new tk2dSpriteAnimationClip();
			clip.name = name;
			clip.fps = PlaceholderFps;
			clip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
			clip.frames = new tk2dSpriteAnimationFrame[PlaceholderFrames];
			for (int i = 0; i < PlaceholderFrames; i++) {
				clip.frames[i] = new tk2dSpriteAnimationFrame();
				clip.frames[i].spriteId = tk2dSpriteCollectionData.IdOf(name + "/" + i);
			}
			placeholders[name] = clip;
		}
		return clip;
	}
}
