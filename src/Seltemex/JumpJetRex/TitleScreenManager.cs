/*
 * Title screen that replays the logo animation from frame 0 every 2.5 s. The start button's touch
 * or an OK press starts the game once, guarded by isStarting. Both paths play the same start
 * sounds, wait 0.5 s, fade to black over 1 s, request a fade back in and then load Story2 if the
 * first story is not done, or RexsRoom if it is.
 */
using UnityEngine;
using System.Collections;
using Seltemex.JumpJetRex;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex {
public class TitleScreenManager : MonoBehaviour {

    public SimpleTouchControl startButton;

	tk2dSpriteAnimator logoSprite;
	bool isStarting = false;
	
	// Use this for initialization
	void Start () {
		logoSprite = GetComponentInChildren<tk2dSpriteAnimator>();
		StartCoroutine(_AnimateLogo());
		Sounds.PlayMusic(Sounds.Music_TitleScreen);
        startButton.TouchEnded = StartGame;
	}

	IEnumerator _AnimateLogo() {
		logoSprite.PlayFrom(0);
		yield return new WaitForSeconds(2.5f);
		// Each pass starts a new coroutine instead of looping, so the animation repeats as long as
		// this component runs.
		StartCoroutine(_AnimateLogo());
	}
	
	// Update is called once per frame
	void Update () {
		// Rescaling and OK input stop once starting has begun.
		if(isStarting)
			return;
		//Resize background.
		float h = AppManager.Camera.Camera.orthographicSize;
		
		transform.localScale = new Vector2(h, h);

        if (AppManager.MenuInputs.WasOkPressed) {
            StartGame();
        }
	}

    void StartGame() {
        // Both the touch handler and Update call this, so the guard makes sure the start sequence
        // runs once.
        if (isStarting) return;
        isStarting = true;
        StartCoroutine(_StartGame());
    }

    IEnumerator _StartGame() {
        if(!AppManager.CurrentSave.HasCompletedStory1) {
            Sounds.Play(Sounds.Fx_CollectRing);
            Sounds.Play(Sounds.Fx_StartChime, 1, 0.1f);
            yield return new WaitForSeconds(0.5f);
			AppManager.ScreenFader.FadeToBlack(1);
			yield return new WaitForSeconds(1);
            AppManager.ScreenFader.FadeFromBlack(1);
            AppManager.LoadLevel(LevelNames.Story2);
        }else{
			Sounds.Play(Sounds.Fx_CollectRing);
			Sounds.Play(Sounds.Fx_StartChime, 1, 0.1f);
			yield return new WaitForSeconds(0.5f);
			AppManager.ScreenFader.FadeToBlack(1);
			yield return new WaitForSeconds(1);
            AppManager.ScreenFader.FadeFromBlack(1);
			AppManager.LoadLevel(LevelNames.RexsRoom);
        }
    }
}
}
