/*
 * Runs a timed story: scene 1 for 3 s, scene 2 for 3 s, then scene 3 with five text panels that
 * the player steps through by touch or by OK. After the fifth panel the music fades out, the story
 * flag is saved, the screen fades to black over 1 s and the galaxy map loads with its asteroid
 * flag set.
 */
using UnityEngine;
using System.Collections;
using Seltemex.JumpJetRex;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex {
public class StoryManager2Script : GameBehavior {

	public SimpleTouchControl continueButton;
	public Transform scene1;
	public Transform scene2;
	public Transform scene3;
	public Transform scene3Text1;
	public Transform scene3Text2;
	public Transform scene3Text3;
	public Transform scene3Text4;
	public Transform scene3Text5;

	Transform currentScene;
	Transform currentText;
	// Use this for initialization
	void Start () {
		scene1.gameObject.SetActive(true);
		scene2.gameObject.SetActive(false);
		scene3.gameObject.SetActive(false);
		// The touch handler is active from the start, but NextSlide does nothing until CurrentText
		// has been set to the first panel.
		continueButton.TouchEnded = NextSlide;
		AppManager.ScreenFader.FadeFromBlack(1);
		Sounds.PlayMusic(Sounds.Music_Story);
		StartCoroutine(_StorySequence());
	}
	
	IEnumerator _StorySequence() {
		CurrentScene = scene1;
		yield return new WaitForSeconds(3);
		CurrentScene = scene2;
		yield return new WaitForSeconds(3);
		CurrentScene = scene3;
		CurrentText = scene3Text1;
	}

	// Update is called once per frame
	void Update () {
		//Resize background.
		float h = AppManager.Camera.Camera.orthographicSize;
		// The background scales with the camera's orthographic size, so it follows camera zoom.
		transform.localScale = new Vector3(h*1, h*1, 1);
		if(currentScene == scene3 && AppManager.MenuInputs.WasOkPressed) {
			NextSlide();
		}
	}

	void NextSlide() {
		if(CurrentText == scene3Text1) {
			CurrentText = scene3Text2;
		}else if(CurrentText == scene3Text2) {
			CurrentText = scene3Text3;
		}else if(CurrentText == scene3Text3) {
			CurrentText = scene3Text4;
		}else if(CurrentText == scene3Text4) {
			CurrentText = scene3Text5;
		}else if(CurrentText == scene3Text5) {
			// Setting null keeps the last panel visible but matches no branch afterwards, so
			// _ExitScene cannot start twice.
			CurrentText = null;
			Sounds.FadeMusicTo(0, 1);
			StartCoroutine(_ExitScene());
		}
	}


	IEnumerator _ExitScene() {
		// The title sends players without this flag to this story.
		AppManager.CurrentSave.HasCompletedStory1 = true;
		AppManager.Save();
		AppManager.ScreenFader.FadeToBlack(1, null);
		yield return new WaitForSeconds(1);
		GalaxyManager.showAsteroidOnLoad = true;
		AppManager.LoadLevel(LevelNames.GalaxyMap);
	}

	public Transform CurrentScene {
		set {
			// Null is ignored, which keeps the current scene visible.
			if(value == null)
				return;
			if(currentScene) {
				currentScene.gameObject.SetActive(false);
			}
			currentScene = value;
			currentScene.gameObject.SetActive(true);
		}
	}

	public Transform CurrentText {
		get {
			return currentText;
		}
		set {
			// Null only clears the reference and does not hide the active panel.
			if(value == null) {
				currentText = null;
				return;
			}
			if(currentText) {
				currentText.gameObject.SetActive(false);
			}
			currentText = value;
			currentText.gameObject.SetActive(true);
		}
	}
}
}
