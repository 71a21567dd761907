/*
 * Turns an input source's direction into one-frame menu presses. Update must run every frame. It
 * clears the flags, then sets up, down, left or right when an axis passes the 0.5 deadzone. A held
 * direction repeats at most every 0.3 seconds unless a new press or left click arrives.
 */
using UnityEngine;
using Seltemex.JumpJetRex;

namespace Seltemex.Libs {
	public class MenuInputSource {
		public InputSource inputSource;

		float lastMove;
		float joystickCooldown = 0.3f;
		float deadzone = 0.5f;
		
		public MenuInputSource(InputSource inputSource = null) {
			if(inputSource == null) inputSource = AppManager.MenuInputs;
			this.inputSource = inputSource;
		}
		
		public bool WasLeftPressed {get;set;}
		public bool WasRightPressed {get;set;}
		public bool WasDownPressed {get;set;}
		public bool WasUpPressed {get;set;}
		
		public void Update() {
			WasLeftPressed = WasRightPressed = WasUpPressed = WasDownPressed = false;
			var t = Time.realtimeSinceStartup;

			bool wasPressed = (inputSource.DirectionWasPressed || Input.GetMouseButtonDown(0));
			// For example, a move at 10.0 s blocks held input until 10.3 s. Real time is used, so
			// the time scale does not slow the repeat.
			if(!wasPressed && t - joystickCooldown < lastMove) {
				return;
			}

			if(inputSource.DirectionY > deadzone || inputSource.DirectionY < -deadzone) {
				lastMove = t;

				WasUpPressed = inputSource.DirectionY > deadzone;
				WasDownPressed = inputSource.DirectionY < -deadzone;
			}
			if(inputSource.DirectionX > deadzone || inputSource.DirectionX < -deadzone) {
				lastMove = t;

				WasRightPressed = inputSource.DirectionX > deadzone;
				WasLeftPressed = inputSource.DirectionX < -deadzone;
			}
		}
	}
}
