// Stand-in for 2D Toolkit (tk2d): animation clips, their frames, and the animation library that holds the clips.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteAnimationFrame {
	public int spriteId;
	public bool triggerEvent;
	public int eventInt;
}

[System.Serializable]
public class tk2dSpriteAnimationClip {
	public enum WrapMode {
		Loop,
		LoopSection,
		Once,
		PingPong,
		Single
	}

	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	// The first frame of the looped part, for LoopSection.
	public int loopStart;
	public WrapMode wrapMode = WrapMode.Loop;

	public tk2dSpriteAnimationFrame GetFrame(int frame) {
		return frames[frame];
	}
}

public class tk2dSpriteAnimation : MonoBehaviour {
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	/// <summary>
	/// Null when the library holds no clip of that name.
	/// </summary>
	public tk2dSpriteAnimationClip GetClipByName(string name) {
		foreach (tk2dSpriteAnimationClip clip in clips) {
			if (clip != null && clip.name == name) {
				return clip;
			}
		}
		return null;
	}
}
