/*
 * Plays a blink animation when anything enters its trigger, at most once per blinkCooldown
 * seconds, picking the long blink about 30 percent of the time.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class GlobCorpseScript : GameBehavior
	{
		private float lastBlink;

		public float blinkCooldown = 2f;

		private void Start()
		{
			Animation = GetComponentInChildren<tk2dSpriteAnimator>();
			Collisions.triggerEnter += OnTrigger;
			lastBlink = 0f;
		}

		private void OnTrigger(Collider2D obj)
		{
			// lastBlink starts at 0, so the first blink needs Time.time past blinkCooldown.
			if (Time.time - lastBlink > blinkCooldown)
			{
				lastBlink = Time.time;
				Blink();
			}
		}

		public void Blink()
		{
			if (Random.Range(0f, 1f) < 0.3f)
			{
				Animation.Play("RexGlobCorpseBlinkLong");
			}
			else
			{
				Animation.Play("RexGlobCorpseBlink");
			}
		}
	}
}
