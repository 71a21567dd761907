/*
 * Holds the movement numbers tuned in the inspector: thrusts, cooldowns and speed caps, which
 * PlayerScript reads every physics step. The two arrays hold speed multipliers indexed by boost
 * level. The Range attributes only bound the inspector sliders.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Player
{
	[System.Serializable]
	public class PlayerThrusterProps
	{

		[Range(2, 10)]
		public float DashThrust = 10;
		[Range(0.25f, 2)]
		public float DashDuration = 0.5f;
		public float dashCooldown = 2;
		public float jumpCooldown = 0.2f;
		[Range(0, 1000)]
		public float JumpThrust = 100;
		[Range(0, 5)]
		public float DropThrust = 2;
		public float HoverJumpThrust = 1.1f;
		public float HoverJumpDelay = 0.2f;
		public float JetshotSpeed = 1;
		public float JetshotLifetime = 0.2f;
		[Range(0, 12)]
		public float VtThrust = 3;
		[Range(5, 12)]
		public float HzThrust = 6;
		[Range(0.25f, 4)]
		public float HzMaxSpeed = 0.5f;
		[Range(0.25f, 4)]
		public float VtMaxSpeedUp = 1.26f;
		[Range(0.25f, 4)]
		public float VtMaxSpeedDown=1.6f;
		[Range(0.25f, 4)]
		public float maxDropSpeed = 2;
		[Range(0.25f, 4)]
		public float maxRocketSpeed = 2.5f;

		public float[] hzJumpBoostValues;
		public float[] vtJumpBoostValues;

		//higher is faster
		public int MaxJumpBoost
        {
			// This is the highest index valid in both arrays: lengths 4 and 3 give 2. Two empty
			// arrays give -1, which makes IsFast true at any boost.
			get { return System.Math.Min(hzJumpBoostValues.Length, vtJumpBoostValues.Length)-1; }
        }
	}
	
	
}
