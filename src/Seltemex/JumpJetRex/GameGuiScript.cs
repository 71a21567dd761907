/*
 * Runs the in-level HUD. A coroutine refreshes the rings, clock and coin text about twenty times a
 * second. Each LateUpdate rescales the pins and places them on the camera edges. It also hides
 * pins for untimed levels and RageQuitRex mode, and shows the restart prompt when every player is
 * dead and a checkpoint skip is allowed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex
{
	public class GameGuiScript : GuiBehavior {
	
		public static bool debugHide;
	
		public TMPro.TextMeshPro scoreText;
		public TMPro.TextMeshPro timeText;
		public TMPro.TextMeshPro coinsText;
		
		public Transform coinComboGui;
		public Transform restartPrompt;
		
		public Transform topLeftPin, topCenterPin, topRightPin;
		public Transform bottomLeftPin, bottomCenterPin;
			
	
		int numCoins = -1;
		/// <summary>
		/// The -1 forces the first UpdateText pass to write the ring text.
		/// </summary>
		int numRingsCollected = -1;
		
		public TMPro.TextMeshPro coinComboText;
	
		void OnEnable() {
			// With auto-close off, GuiBehavior's back check no longer closes the HUD. A start
			// press still does.
			enableAutoClose = false;
			// Stops any earlier loop first, so re-enabling never leaves two update chains running.
			StopAllCoroutines();
			StartCoroutine(_SlowUpdate());
		}
	
		/// <summary>
		/// Each pass waits for the end of the frame, updates, waits 0.05 s, then starts a fresh
		/// coroutine in place of looping.
		/// </summary>
		IEnumerator _SlowUpdate () {
			yield return new WaitForEndOfFrame();
	
			UpdateText();
			yield return new WaitForSeconds(0.05f);
			StartCoroutine(_SlowUpdate());
		}
	
	
		void LateUpdate () {
			UpdateScale();
			UpdatePosition();	
		
			if (debugHide){
				transform.position += Vector3.right * 1000;
			}

			// LateUpdate runs after any ShowTopNav call, so in untimed levels these two pins are
			// hidden again on every frame.
			if (!GameManager.LevelData.isTimedLevel){
				topLeftPin.gameObject.SetActive(false);
				topCenterPin.gameObject.SetActive(false);
			}
			
			// The prompt shows only when all players are dead and checkpoint skipping is enabled,
			// and never during a rage-quit game over.
			if (AppManager.Players.AllDead && AppManager.Players.EnableCheckpointSkip && !GameManager.api.IsRageQuitGameOver){
				restartPrompt.gameObject.SetActive(true);
			}
			else {
				restartPrompt.gameObject.SetActive(false);
			}
			
			if (AppManager.CurrentSave.GameMode == GameModes.RageQuitRex){
				topCenterPin.gameObject.SetActive(false);
			}
		}
	
		void UpdateScale () {
			// The bottom-left pin is not rescaled here.
			var guiScale = AppManager.Gui.scale * 1.25f;
			topLeftPin.transform.localScale = guiScale;
			topCenterPin.transform.localScale = guiScale;
			topRightPin.transform.localScale = guiScale;
			bottomCenterPin.transform.localScale = guiScale;
		}
	
		void UpdatePosition () {
			var cam = AppManager.Camera;
			// The buffer is 2% of the camera height, so a height of 10 gives 0.2. Sizes below 4.5
			// give left 1.0 and bottom 0.4, below 6 give 0.7 and 0.4, below 9 give 0.5 and 0.2,
			// and anything larger gives 0.2 for both.
			var buffer = cam.height * 0.02f;
			
			var left = buffer;
			var bottom = buffer;
			if (DeviceUtils.PhysicalSize < 4.5){
				left = buffer * 5;
				bottom = buffer * 2;
			}
			else if (DeviceUtils.PhysicalSize < 6){
				left = buffer * 3.5f;
				bottom = buffer * 2;
			}
			else if (DeviceUtils.PhysicalSize < 9){
				left = buffer * 2.5f;
			}
			
			Vector2 localPos = cam.transform.position;
			
			//top left
			localPos = cam.transform.position;
			// The position walks the camera edges in turn: top-left corner, then plus one width to
			// top-right, back half a width to top-center, then down one height to bottom-center.
			localPos.y += (cam.height * 0.5f);
			localPos.x -= (cam.width * 0.5f);
			topLeftPin.position = localPos;
			
			//top right
			localPos.x += cam.width;
			topRightPin.position = localPos;
			
			//top center
			localPos.x -= (cam.width * 0.5f);
			topCenterPin.position = localPos;
			
			//bottom center
			localPos.y -= cam.height;
			bottomCenterPin.position = localPos;
			
			//bottom corners
			localPos = cam.transform.position;
			localPos += new Vector2((cam.width * 0.5f) - left, (-cam.height * 0.5f) + bottom);
			localPos = cam.transform.position;
			// Insets the bottom-left pin by left and bottom from the camera's bottom-left corner.
			localPos += new Vector2((-cam.width * 0.5f) + left, (-cam.height * 0.5f) + bottom);
			bottomLeftPin.position = localPos;
		}
		
		void UpdateText(){
			// All text updates are skipped while no GameManager is present.
			if (GameManager == null){ return; }
			
			if (numRingsCollected != GameManager.NumRingsCollected()){
				numRingsCollected = GameManager.NumRingsCollected();
				scoreText.text = string.Format("{0}/{1}", numRingsCollected, GameManager.NumRings());
			}
			
			//show the total play time in single star mode, otherwise the level clock
			if (AppManager.CurrentSave.SingleStarMode){
				timeText.text = GameUtils.FormatTime(AppManager.CurrentSave.TotalTimeInGame, "HH:mm:ss.ff");
			}
			else {
				timeText.text = GameUtils.FormatTime(GameManager.ClockTime, "mm:ss.ff");
			}
			
			if (numCoins != AppManager.CurrentSave.NumCoins){
				coinsText.text = GameUtils.FormatCoins(AppManager.CurrentSave.NumCoins);
			}
		}
		
		void Activate (Transform target, bool value) {
			target.gameObject.SetActive(value);
		}
		
		/// <summary>
		/// Toggles three top pins and the bottom-left pin. The bottom-center pin is left as it is.
		/// </summary>
		public void ShowTopNav (bool show = true) {
			topLeftPin.gameObject.SetActive(show);
			topCenterPin.gameObject.SetActive(show);
			topRightPin.gameObject.SetActive(show);
			bottomLeftPin.gameObject.SetActive(show);
		}
	}
}
