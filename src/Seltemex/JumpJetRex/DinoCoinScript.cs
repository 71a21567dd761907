/*
 * Implements a collectible coin that replays its spin from frame 0 every two seconds. On the first
 * touch by a living player, it hides its sprite, plays a sparkle and a chime, and deactivates
 * itself when the sparkle animation completes.
 */
namespace Seltemex.JumpJetRex
{
	using Seltemex.Sound;
	using Seltemex.JumpJetRex.Player;
		
	using UnityEngine;
	using System.Collections;
	using Seltemex.Libs;

	public class DinoCoinScript : GameBehavior 
	{
		public int coinId;
		private bool isCollected;
		private PlayerScript player;

		private void Start ()
		{
			animator = GetComponentInChildren<tk2dSpriteAnimator>();
			this.ErrorIfNull(animator);
			player = FindObjectOfType<PlayerScript>();
			StartCoroutine(_Spin());
		}
		
		IEnumerator _Spin()
		{
			yield return new WaitForSeconds(2f);
			animator.PlayFrom(0);
			// Each pass starts a fresh coroutine instead of looping inside this one.
			StartCoroutine(_Spin());
		}

		void OnTriggerEnter2D(Collider2D col)
		{
			// Ignores further triggers while the sparkle is still playing.
			if(isCollected) return;
			if(col.gameObject.CompareTag(GameTags.Player) && player.model.IsAlive)
			{
				isCollected = true;
				animator.GetComponent<Renderer>().enabled=false;
				sparkle.gameObject.SetActive(true);
				// Assignment replaces any earlier completion handler on the sparkle.
				sparkle.AnimationCompleted = OnSparkleCompleted;
				Sounds.Play(Sounds.Fx_StartChime);
			}
		}

		public tk2dSpriteAnimator sparkle;

		void OnSparkleCompleted(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) 
		{
			gameObject.SetActive(false);
		}

	}
}
