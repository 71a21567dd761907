/*
 * Shows a level's normal, time and no-death stars, using the collected or disabled sprite in its
 * tiny or big size. On enable it takes the level from GameManager and refreshes at once, then ten
 * more times 0.1 s apart, and it stops when disabled. Single star mode hides the time and death
 * stars.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex
{
	public class StarGuiScript : GameBehavior {
	
		public tk2dSprite normalStar, timeStar, deathStar;
		
		public bool debugMode;
		
		public bool tinyStars = true;
		
		private string DisabledSprite { get{ return tinyStars ? MiscSprites.TINY_STAR_DISABLED : MiscSprites.BIG_STAR_DISABLED; } }
		private string EnabledSprite { get{ return tinyStars? MiscSprites.TINY_STAR : MiscSprites.BIG_STAR; } }
	
		public bool AllCollected {
			get { 
				if (LevelData == null) return false;
				// True only when all three star types are saved for this level.
				return AppManager.CurrentSave.IsStarCollected(LevelData, StarType.normal) &&
					   AppManager.CurrentSave.IsStarCollected(LevelData, StarType.timeTrial) &&
					   AppManager.CurrentSave.IsStarCollected(LevelData, StarType.noDeaths);
			} 
		}
	
		private LevelData levelData;
		public LevelData LevelData {
			get { return levelData; }
			set {
				levelData = value;
				if (levelData != null){
					RefreshStars();
				}
			}
		}
	
		void OnEnable () {
			if (GameManager != null){
				// Writes the field and not the property, so the refresh comes from the coroutine's
				// first RefreshStars call.
				levelData = GameManager.LevelData;
			}
			StartCoroutine(_CheckStars());
			
			if (AppManager.CurrentSave.SingleStarMode){
				timeStar.gameObject.SetActive(false);
				deathStar.gameObject.SetActive(false);
			}
		}
	
		void OnDisable () {
			StopAllCoroutines();
		}
	
		IEnumerator _CheckStars () {
			RefreshStars();
			int i = 10;
			while(i-- > 0){
				yield return new WaitForSeconds(0.1f);
				RefreshStars();
			}
		}
	
		void RefreshStars () {
			enableStar(normalStar,	StarType.normal);
			enableStar(timeStar,	StarType.timeTrial);
			enableStar(deathStar,	StarType.noDeaths);
		}
	
		void enableStar (tk2dSprite star, StarType type) {
			if (LevelData == null) return;
			string sprite = AppManager.CurrentSave.IsStarCollected(LevelData, type) ? EnabledSprite : DisabledSprite;
						
			// Returns early when the star already shows the wanted sprite, so repeated refreshes
			// cost nothing.
			if (star.CurrentSprite.name == sprite){
				return;
			}
	
			star.SetSprite(sprite);
			
			if (debugMode){
				Debug.Log(LevelData.name);
			}
		}
	}
}
