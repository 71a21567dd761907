using System;
using UnityEngine;

namespace Seltemex.JumpJetRex {
/// <summary>
/// The full-screen blank that fades the view to and from black (or white). It runs in real time,
/// so fades also finish while the game is paused. A fade's speed is the time in seconds that a
/// full fade (alpha 0 to 1) takes; a partial fade takes its share of that.
/// </summary>
public class ScreenFader : MonoBehaviour {

	public Color color = Color.black;

	float alpha;
	float targetAlpha;
	float alphaPerSecond;
	Action fadeCompleted;
	tk2dSprite sprite;

	public bool isFadeComplete = true;

	void Awake() {
		sprite = GetComponent<tk2dSprite>();
		UpdateColor();
	}

	/// <summary>
	/// Setting it moves the blank at once; a running fade carries on from there.
	/// </summary>
	public float Alpha {
		get { return alpha; }
		set {
			alpha = Mathf.Clamp01(value);
			UpdateColor();
		}
	}

	public void FadeToBlack(float speed = 1, Action onComplete = null) {
		color = Color.black;
		FadeTo(1, speed, onComplete);
	}

	public void FadeFromBlack(float speed = 1, Action onComplete = null) {
		color = Color.black;
		FadeTo(0, speed, onComplete);
	}

	public void FadeTowhite(float speed, Action onComplete = null) {
		color = Color.white;
		FadeTo(1, speed, onComplete);
	}

	/// <summary>
	/// Replaces any running fade; its callback is dropped.
	/// </summary>
	public void FadeTo(float alpha, float speed, Action onComplete = null) {
		targetAlpha = Mathf.Clamp01(alpha);
		alphaPerSecond = speed > 0 ? 1 / speed : float.MaxValue;
		fadeCompleted = onComplete;
		isFadeComplete = false;
		UpdateColor();
	}

	void Update() {
		if (isFadeComplete) {
			return;
		}
		Alpha = Mathf.MoveTowards(alpha, targetAlpha, alphaPerSecond * Time.unscaledDeltaTime);
		if (alpha == targetAlpha) {
			// The callback may start the next fade, so the state is settled before it runs.
			isFadeComplete = true;
			var completed = fadeCompleted;
			fadeCompleted = null;
			if (completed != null) {
				completed();
			}
		}
	}

	void UpdateColor() {
		if (sprite != null) {
			sprite.color = new Color(color.r, color.g, color.b, alpha);
		}
	}
}
}
