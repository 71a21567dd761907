/*
 * Drives the attached player without input: it checks the current save, enables rexocide, gives it
 * player index 3 with that skin, and runs endless coroutines firing a jetshot every 0.65 s and
 * flipping every 0.5 s.
 */
using System.Collections;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using UnityEngine;

public class JetshotAutoShooterScript : MonoBehaviour {

	PlayerScript rex;

	// Use this for initialization
	void Start () {
		AppManager.VerifyCurrentSave();
		rex = GetComponent<PlayerScript>();
		rex.model.enableRexocide = true;
		// Each coroutine runs its first step at once, so the first shot and flip come before
		// PlayerIndex becomes 3.
		StartCoroutine(_Shoot());
		StartCoroutine(_Flip());	
		rex.PlayerIndex = 3;
        rex.api.InitDefaultSkins();
		rex.api.LoadSkinForPlayer(3);
	}
	
	IEnumerator _Shoot () {
		while (true) {
			rex.api.FireJetshot(true, true);
			yield return new WaitForSeconds(.65f);
		}
	}
	IEnumerator _Flip () {
		while (true) {
			rex.api.Flip();
			yield return new WaitForSeconds(.5f);
		}
	}

} // End of class
