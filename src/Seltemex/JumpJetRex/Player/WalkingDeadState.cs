/*
 * Turns the player into a zombie. Entry disables input, saves gravity and plays a sound and
 * animation chosen by hitType; any hit type other than Electric and Fire also starts a coroutine.
 * Once 0.8 s of game time has passed, Update switches back to Normal. Exit then turns on zombie
 * mode, re-enables input and restores the saved gravity.
 */
using UnityEngine;
using System.Collections;
using Seltemex.Libs;
using Seltemex.Sound;

namespace Seltemex.JumpJetRex.Player
{
	/* Zombie mode! Plays a death anim, then returns to normal with zombie mode enabled
	 */
	[System.Serializable]
	public class WalkingDeadState : FSMState<PlayerScript, PlayerStateType>
	{
		public float exitTime;
		public PlayerHitType hitType = PlayerHitType.Electric;
		float deathEndTime;
		float origGravityScale;


        public override PlayerStateType Id
        {
            get { return PlayerStateType.WalkingDead; }
        }

        public override void Enter()
        {
			entity.DisableInputs = true;
			origGravityScale = entity.Rigidbody.gravityScale;

			switch (hitType)
			{
				case PlayerHitType.Electric:
					Sounds.Play(Sounds.Fx_DeathLaser);
					entity.api.PlayAnimation(RexAnims.Zap, true);
					break;
				case PlayerHitType.Fire:
					Sounds.Play(Sounds.Fx_DeathLaser);
					entity.api.PlayAnimation(RexAnims.Burn);
					break;
				default:
					Sounds.Play(Sounds.Music_DeathJingle, 0.8f);
					entity.api.PlayAnimation(RexAnims.Dead);
					entity.StartCoroutine(_GenericDeath());
					break;
			}
			deathEndTime = GameManager.Time + 0.8f;
		}
		/// <summary>
		/// Holds the body still with no gravity for 0.25 s, then launches it upward with an impulse
		/// and restores gravity. Exit restores the same saved value, so leaving the state early
		/// still ends with normal gravity.
		/// </summary>
		IEnumerator _GenericDeath()
        {
			entity.Rigidbody.gravityScale = 0;
			entity.Rigidbody.velocity = Vector2.zero;
			yield return new WaitForSeconds(0.25f);
			entity.Rigidbody.AddForce(Vector2.up * 75, ForceMode2D.Impulse);
			entity.Rigidbody.gravityScale = origGravityScale;
		}

        public override void Update()
        {
            if (GameManager.Time > deathEndTime)
            {
				entity.model.ChangeState(PlayerStateType.Normal);
			}
        }

        public override void Exit()
        {
			// exitTime records when the player became a zombie, on the same GameManager clock that
			// Update checks.
			exitTime = GameManager.Time;
			entity.api.EnableZombieMode(true);
			entity.DisableInputs = false;
			entity.Rigidbody.gravityScale = origGravityScale;
		}
    }
}
