/*
 * Shows two hearts above a player. They stay invisible until the player is cooling down from a
 * hit, then fade in, and fade out 0.25 s after the cooldown ends. The display flips to match the
 * player's facing and destroys itself once the player becomes a ghost. Heart sprites are only
 * swapped while the first heart is visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
    public class PlayerHealthGuiScript : GameBehavior {
	
	
		PlayerScript player;
	
		List<tk2dSprite> hearts;
		
		public tk2dSprite heart1, heart2;
	
		bool isVisible;
	
		private float alpha;
			public float Alpha {
				get { return alpha; }
				// Changes only the alpha channel of each heart and keeps its color.
				set {
					alpha = value;
					foreach (var heart in hearts){
						heart.color = new Color(heart.color.r, heart.color.g, heart.color.b, value);
					}
				}
			}
	
		void Start () {
			player = GetComponentInParent<PlayerScript>();
			hearts = new List<tk2dSprite>{ heart1, heart2 };
			Alpha = 0;
			
			foreach (var heart in hearts){
				// Each heart renders with the player's own material instead of a shared one.
				heart.GetComponent<Renderer>().material = player.material;
				heart.disableSharedMaterials = true;
			}
		}
	
		void Update () {
			if (player.model.IsGhost){
				Destroy(gameObject);
			}
			if ((!player.IsFacingRight && transform.localScale.x > 0) || (player.IsFacingRight && transform.localScale.x < 0)){
				FlipX();
			}
		
			if (heart1.color.a > 0){
				var health = player.model.health;
				// Health 1 shows the first heart full and the second empty. Health 0 shows both
				// empty.
				heart2.SetSprite(health < 2 ? "RexHeartEmpty" : "RexHeartFull");
				heart1.SetSprite(health < 1 ? "RexHeartEmpty" : "RexHeartFull");
			}
			
			// isVisible makes each fade start once per change. StopAllCoroutines cancels the
			// opposite fade if it is still running.
			if (player.model.IsCoolingFromHit && !isVisible){
				isVisible = true;
				StopAllCoroutines();
				StartCoroutine(_ShowHealth());
			}
			else if (!player.model.IsCoolingFromHit && isVisible){
				isVisible = false;
				StopAllCoroutines();
				StartCoroutine(_HideHealth());
			}
		}
	
		IEnumerator _ShowHealth () {
			float showAlpha = 0;
			while (hearts[0].color.a < 1){
				Alpha = showAlpha;
				// Alpha rises by 10 per second, so a full fade takes about 0.1 s. The hide fade
				// mirrors this.
				showAlpha += Time.deltaTime * 10f;
				yield return null;
			}
		}
	
		IEnumerator _HideHealth () {
			yield return new WaitForSeconds(0.25f);
			float showAlpha = 1f;
			while (hearts[0].color.a > 0){
				Alpha = showAlpha;
				showAlpha -= Time.deltaTime * 10f;
				yield return null;
			}
		}
    }
}
