/*
 * Spins a finish-line top when a player, or a player's flip collider, enters its trigger. Each
 * player can spin it only once. A zombie player is first returned to normal, and the spin speed is
 * chosen from the player's state or boost. The game manager is then told that the player crossed
 * at this position, and the triggered callback fires. Without enableMultiSpin, the trigger is
 * switched off after the first spin.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Seltemex.Libs;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{

	public class FinishSpinnerScript : GameBehavior
	{
		public System.Action<PlayerScript> triggered;
		public bool enableMultiSpin;
		
		private ParticleSystem particles;
		private PlayerScript activePlayer;
		private List<PlayerScript> triggeredPlayers = new List<PlayerScript>();
		
		void Start()
		{
			Collisions.triggerEnter += OnTriggerEntered;
			particles = GetComponentInChildren<ParticleSystem>();
			particles.gameObject.SetActive(false);

			animator = GetComponentInChildren<tk2dSpriteAnimator>();
		}

		private void OnTriggerEntered(Collider2D obj)
		{
			if (obj.CompareTag(GameTags.Player)
				|| obj.CompareTag(GameTags.FlipCollider))
			{
				activePlayer = obj.GetComponentInParent<PlayerScript>();

				// Only trigger this player once!
				bool hasTriggered = triggeredPlayers.Contains(activePlayer);
				// Dead players and players already in the list are ignored.
				if (hasTriggered == false && activePlayer.model.IsAlive)
				{
					if (activePlayer.model.IsZombie)
					{
						activePlayer.api.EnableZombieMode(false);
						activePlayer.model.ChangeState(PlayerStateType.Normal);
					}
					Spin(activePlayer);
				}

			}

		}
		void Spin(PlayerScript activePlayer)
		{
			// The player is recorded first, so later trigger hits from the same player are
			// ignored.
			triggeredPlayers.Add(activePlayer);
			
			if (!enableMultiSpin)
			{
				//disable trigger
				Collider.enabled = false;
			}
			Sounds.Play(Sounds.Fx_RingSpin);
			
			//Spin the top
			StopAllCoroutines();

			// Dash, drop and rocket give the top speed of 6 and a particle clone. Any other state
			// uses boost plus one, capped at 3, so boost 0 gives speed 1 and boost 5 gives 3.
			switch ((activePlayer.model.CurrentState))
			{
				case Seltemex.JumpJetRex.Player.PlayerStateType.Dash:
				case Seltemex.JumpJetRex.Player.PlayerStateType.Drop:
				case Seltemex.JumpJetRex.Player.PlayerStateType.Rocket:
					StartCoroutine(_Spin(6));
					Clone(particles, true);
					break;


				default:
					StartCoroutine(_Spin(Mathf.Min(activePlayer.model.CurrentBoost + 1, 3)));
					break;
			}
			
			//move rest of players
			if(GameManager)
				GameManager.api.CrossFinishLine(activePlayer, Pos);
			
			Dispatch(triggered, activePlayer);
		}

		/// <summary>
		/// Each step plays at speed times 5 fps for half a second, then starts the next step one
		/// lower. For example, 6 runs at 30, 25, 20, 15, 10 and 5 fps. After speed 1 the clip drops
		/// to 4 fps, waits a second, then stops when it is back on frame 0. StopAllCoroutines in
		/// Spin cancels a chain that is still running.
		/// </summary>
		IEnumerator _Spin(int speed)
		{
			animator.Play();
			animator.ClipFps = speed * 5;
			yield return new WaitForSeconds(0.5f);
			if(speed > 1)
			{
				StartCoroutine(_Spin(speed - 1));
			}
			else
			{
				animator.ClipFps = 4;
				yield return new WaitForSeconds(1);
				while(animator.CurrentFrame != 0)
					yield return null;
				animator.Stop();
			}
		}

	}
}
