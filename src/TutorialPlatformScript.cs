/*
 * A warp pad. On the first player touch it disables player 1's input and plays the warp-out, waits
 * 1.25 s, fades to black over 0.5 s, and then loads the tutorial level (1.75 s in all).
 * isWarpingOut blocks any repeat.
 */
using Seltemex;
using System.Collections;
using UnityEngine;
using Seltemex.JumpJetRex;

public class TutorialPlatformScript : GameBehavior {
	bool isWarpingOut;
	
	void Start() {
		Collisions.triggerEnter += OnWarpTriggered;
	}
	
	void OnWarpTriggered(Collider2D col) {
		if (isWarpingOut) return;
		if (col.gameObject.CompareTag(GameTags.Player) ) {
			WarpOut();
		}
	}

	void WarpOut() {
		isWarpingOut = true;
		StartCoroutine(_WarpOut ());
	}
	
	IEnumerator _WarpOut() {
		var player = GameManager.player1;
		player.DisableInputs = true;
		AppManager.Players.WarpOut();

		yield return new WaitForSeconds(1.25f);
		AppManager.ScreenFader.FadeToBlack(0.5f);
		yield return new WaitForSeconds(0.5f);

		AppManager.LoadLevel(LevelNames.Tutorial);
	}
}
