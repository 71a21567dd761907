/*
 * Keeps the camera on the room's focus x, at the player's height, until the player enters the exit
 * trigger. The trigger then freezes the player, slides the camera to the player at 1 unit per
 * second and finally restores input and normal following. The debug option ignoreStartPlatform
 * skips all of this and follows the player from the start.
 */
using UnityEngine;
using System.Collections;
using Seltemex.JumpJetRex;
using Seltemex.Libs;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex {
public class TutorialManager : GameBehavior {

	public ColliderDispatcher exitRoomTrigger;
	public Transform roomCameraFocus;

	// Use this for initialization
	void Start () {
		AppManager.Camera.FollowTarget = null;
		if(AppManager.DebugOptions.ignoreStartPlatform) {
			AppManager.Camera.FollowPlayer();
		}
		// The trigger is disabled on exit, and that disabled state also stops Update from
		// positioning the camera.
		exitRoomTrigger.triggerEnter = OnExitTriggered;

	}
	
	// Update is called once per frame
	void Update () {

		if(AppManager.DebugOptions.ignoreStartPlatform) {
			return;
		}

		if(!exitRoomTrigger.enabled)
			return;
		// Sets the camera's x to the focus point, keeps it level with the player and fixes z at
		// -100.
		AppManager.Camera.transform.position = new Vector3(roomCameraFocus.transform.position.x, GameManager.player1.transform.position.y, -100);
	}

	void OnExitTriggered(Collider2D col) {
		if(!IsPlayer(col.gameObject))
			return;
		AppManager.Camera.FollowTarget = null;
		var player = GameManager.player1;
		exitRoomTrigger.enabled = false;
		player.DisableInputs = true;
		// Zeroing the velocity stops the player where it is while the camera moves.
		player.Rigidbody.velocity = Vector2.zero;
		StartCoroutine(_MoveCameraToPlayer());

	}

	IEnumerator _MoveCameraToPlayer() {
		var player = GameManager.player1;
		while(true) {
			// The distance uses only x and y. At 1 unit per second, a camera 2 units away arrives
			// in about 2 s.
			float dist = Vector2.Distance(AppManager.Camera.transform.position, player.transform.position);
			if(dist > 0.01) {
				Vector3 camPos  = AppManager.Camera.transform.position;
				camPos = Vector2.MoveTowards(camPos, player.transform.position, 1*Time.deltaTime);
				// MoveTowards works on Vector2, which drops z, so the camera's depth is restored
				// here.
				camPos.z = AppManager.Camera.transform.position.z;
				AppManager.Camera.transform.position = camPos;
				yield return null;
			}else {
				// Input comes back only once the camera is within 0.01 of the player.
				player.DisableInputs = false;
				AppManager.Camera.FollowPlayer();
				break;
			}
		}
	}
}
}
