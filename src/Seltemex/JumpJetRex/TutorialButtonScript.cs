/*
 * Marks a tutorial move that completes when a player inside its trigger performs the matching
 * move: dropping, dashing or rocketing. Completion plays a chime, hides the label and disables the
 * ColliderDispatcher.
 */
using UnityEngine;


using Seltemex.Libs;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex {
	public class TutorialButtonScript : GameBehavior {
	
		public TutorialButtonType type;
		public Transform label;
		private ColliderDispatcher collider;
	
		void Start () {
			collider = GetComponentInChildren<ColliderDispatcher>();
			collider.triggerStay += OnTrigger;
		}
		
		void OnTrigger (Collider2D obj) {
			var player = obj.gameObject.GetComponentInParent<PlayerScript>();
			if (!player){ return; }
			
			// Only the move named by this button's type counts. A player who touches the trigger
			// without doing that move changes nothing.
			if ((type == TutorialButtonType.Drop && player.model.IsDropping) ||
				(type == TutorialButtonType.Dash && player.model.IsDashing)||
				(type == TutorialButtonType.Rocket && player.model.IsRocketing)){
				
				MoveTriggered();
			}
		}
		
		void MoveTriggered () {
			Sounds.Play(Sounds.Fx_StartChime, 1f, 0, 1f);
			label.gameObject.SetActive(false);
			collider.enabled = false;
		}
	}
}
