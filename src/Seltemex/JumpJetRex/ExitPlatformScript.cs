/*
 * Ends the mission when a non-zombie player touches the exit's warp trigger, passing whether the
 * level is timed. The star is switched to gem mode at start if the normal star is already
 * collected.
 */
using UnityEngine;
using Seltemex.Libs;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
	public class ExitPlatformScript : GameBehavior
	{
		public ColliderDispatcher warpCollider;
		public StarScript star;
		
		bool isWarpingOut;
		
		void Start()
		{
			if (star && GameManager.api.IsStarCollected(StarType.normal))
				star.GemMode = true;
			warpCollider.triggerEnter = OnWarpTriggered;
		}
		
		void OnWarpTriggered(Collider2D col)
		{
			// Once one player completes the mission, every later trigger hit does nothing,
			// including hits from other players.
			if (isWarpingOut) return;
			
			if(col.gameObject.CompareTag(GameTags.Player))
			{
				PlayerScript player = col.GetComponentInParent<PlayerScript>();
				if(player.model.IsZombie == false)
				{
					if (GameManager)
						GameManager.api.CompleteMission(player, null, GameManager.LevelData.isTimedLevel);
					isWarpingOut = true;
				}
			}
			
		}
	}
}
