using System;
using System.Collections;
using UnityEngine;
using Seltemex.Libs;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// Runs a bonus room, a prefab placed away from the level. Players warp in where this object
	/// sits and play with the level clock paused; reaching warpOutPlatform or getting killed ends
	/// the room, and the players warp back to where they entered.
	/// </summary>
	public class BonusRoomManager : GameBehavior
	{
		public static BonusRoomManager instance;

		public Transform warpOutPlatform;
		public CameraMode cameraMode;
		public float scrollSpeedStart;

		public Action roomCompleted;

		Vector3 returnPos;
		bool isRunning;

		void Start()
		{
			// The exit platform's trigger ends the room.
			var exitTrigger = warpOutPlatform ? warpOutPlatform.GetComponentInChildren<ColliderDispatcher>() : null;
			if (exitTrigger) {
				exitTrigger.triggerEnter += OnExitTriggered;
			}
		}

		public void StartBonusRoom(PlayerScript player)
		{
			instance = this;
			isRunning = true;
			returnPos = player.Pos;
			if (GameManager) {
				GameManager.activeBonusRoom = this;
			}

			AppManager.Camera.StopAutoScroll();
			AppManager.Camera.MoveToPosition(Pos);
			AppManager.Players.WarpToPosition(Pos, 0.35f);
			AppManager.ScreenFader.FadeFromBlack(1f);
		}

		/// <summary>
		/// A hit in the room does not kill: the room ends and the players go back to the level.
		/// </summary>
		public void PlayerKilled(PlayerScript player)
		{
			EndRoom();
		}

		void OnExitTriggered(Collider2D col)
		{
			if (IsPlayer(col.gameObject)) {
				EndRoom();
			}
		}

		void EndRoom()
		{
			if (!isRunning) return;
			isRunning = false;
			StartCoroutine(_LeaveRoom());
		}

		IEnumerator _LeaveRoom()
		{
			AppManager.Players.Disable();
			AppManager.Camera.StopAutoScroll();
			AppManager.Players.WarpOut();
			yield return new WaitForSeconds(1f);

			AppManager.ScreenFader.FadeToBlack();
			yield return new WaitForSeconds(0.35f);

			// Without an active room the next stasis completion resumes the clock and the level's
			// camera.
			if (GameManager && GameManager.activeBonusRoom == this) {
				GameManager.activeBonusRoom = null;
			}
			AppManager.Camera.MoveToPosition(returnPos);
			AppManager.Players.WarpToPosition(returnPos, 0.35f);
			AppManager.ScreenFader.FadeFromBlack(1f);

			Dispatch(roomCompleted);
		}
	}
}
