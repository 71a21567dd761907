/*
 * Shows the total in-game time only in SpeedRun mode and destroys itself in any other mode. While
 * enabled, it rewrites the text every 0.05 s as HH:mm:ss.ff.
 */
using UnityEngine;
using System.Collections;

namespace Seltemex.JumpJetRex
{
	public class TotalTimeGui : GameBehavior {
	
		public TMPro.TextMeshPro text;
	
	
		void Start () {
			if (AppManager.CurrentSave.GameMode != GameModes.SpeedRun){
				Destroy(gameObject);
				return;
			}
			
		}
	
		void OnEnable () {
			StopAllCoroutines();
			StartCoroutine(_SlowUpdate());
		}
	
		IEnumerator _SlowUpdate() {
			while(true){
				text.text = GameUtils.FormatTime(AppManager.CurrentSave.TotalTimeInGame, "HH:mm:ss.ff");
				yield return new WaitForSeconds(0.05f);
			}
		}
	}
}
