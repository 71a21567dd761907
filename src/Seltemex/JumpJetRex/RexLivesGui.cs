/*
 * Shows the remaining lives in RageQuitRex mode and destroys itself in other modes. NumLives is
 * polled from the save each frame, and the setter only updates the icons when the value changes.
 * Each icon hides its TextMeshPro child while that life is held and shows it otherwise.
 */
using UnityEngine;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
	public class RexLivesGui : GameBehavior {
	
		public Transform life1;
		public Transform life2;
		public Transform life3;
	
		/// <summary>
		/// int.MaxValue makes the first assignment count as a change.
		/// </summary>
		private int numLives = int.MaxValue;
		public int NumLives {
			get { return numLives; }
			set {
	
				if (value == numLives) return;
				numLives = value;
			
				if (life1){
					// With 1 life, the first two icons hide their text and the third shows it.
					EnableIcon(life1, AppManager.CurrentSave.NumLives >= 0);
				}
				EnableIcon(life2, AppManager.CurrentSave.NumLives >= 1);
				EnableIcon(life3, AppManager.CurrentSave.NumLives >= 2);
			}
		}
	
		private void EnableIcon(Transform icon, bool value){
			icon.GetComponentInChildren<TMPro.TextMeshPro>(true).gameObject.SetActive(!value);
		}
	
		void Start () {
			if (AppManager.CurrentSave.GameMode != GameModes.RageQuitRex){
				Destroy(gameObject);
			}
	
			NumLives = AppManager.CurrentSave.NumLives;
		}
	
		void Update () {
			NumLives = AppManager.CurrentSave.NumLives;
		}
		
		
	}
}
