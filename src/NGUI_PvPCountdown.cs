/*
 * Plays a child sprite animation as a countdown: StartCountdown shows and restarts it, and it is
 * hidden again when the animation finishes. Only when sound is requested does it beep on each
 * animation event and raise countdownComplete on the frame whose event integer is 4.
 */
using System;
using UnityEngine;
using Seltemex.JumpJetRex;

public class NGUI_PvPCountdown : GameBehavior {
	
	tk2dSpriteAnimator anim;
	
	public System.Action countdownComplete;
	
	void Awake() {
		anim = GetComponentInChildren<tk2dSpriteAnimator>();
		ErrorIfNull(anim);
		anim.gameObject.SetActive(false);
	}

	public void StartCountdown(bool playSound=false) {
		anim.gameObject.SetActive(true);
		anim.PlayFromFrame(0);
		anim.AnimationCompleted = OnCountdownComplete;

		if(playSound) {
			anim.AnimationEventTriggered = OnCountdownTick;
		}
	}
	
	void OnCountdownTick(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame){
		var f = clip.GetFrame(frame);
		
		// countdownComplete is raised only from this handler, so a countdown started without sound
		// never raises it.
		if(f.eventInt == 4) {
			Sounds.Play(Sounds.Fx_DetonatorBeep, 1f, 0, 1f);
			Dispatch(countdownComplete);
		}
		else {
			Sounds.Play(Sounds.Fx_DetonatorBeep, 1f, 0, 0.8f);
		}
	}
	
	void OnCountdownComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2){
		anim.gameObject.SetActive(false);
	}
}
