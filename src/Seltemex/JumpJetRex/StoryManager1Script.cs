/*
 * Shows story slides one at a time. A button or key press, accepted only once the fader is idle,
 * fades to black over 0.5 s, switches to the next slide and fades back in over 2 s. After the last
 * slide it marks the first story as done, saves and loads RexsRoom.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using System.Collections.Generic;

namespace Seltemex.JumpJetRex {
public class StoryManager1Script : GameBehavior {

	public List<GameObject> slides;
	int index = 0;
	// Use this for initialization
	void Start () {
		AppManager.VerifyCurrentSave();
		AppManager.ScreenFader.FadeFromBlack(2);
		Sounds.PlayMusic(Sounds.Music_Story);
		ShowSlide(0);
	}
	
	// Update is called once per frame
	void Update () {
		// Input is ignored until the fader reports that it is complete, which keeps presses made
		// during a fade from being counted.
		if(!AppManager.ScreenFader.isFadeComplete)
			return;
		if(InControl.InputManager.ActiveDevice.AnyButton.WasPressed
		   || Input.anyKeyDown) {
			AppManager.ScreenFader.FadeToBlack(0.5f, () => {
				index ++;
				if(index < slides.Count) {
					ShowSlide(index);
					AppManager.ScreenFader.FadeFromBlack(2);
				}else {
					AppManager.CurrentSave.HasCompletedStory1 = true;
					AppManager.Save ();
					AppManager.LoadLevel(LevelNames.RexsRoom);
				}															
			});
		}
	}

	void ShowSlide(int index) {
		// Counts down through every slide and activates only the one at the given index, so an
		// index out of range hides them all.
		int i = slides.Count;
		while(i-->0) {
			slides[i].SetActive(i == index);
		}
	}
}
}
