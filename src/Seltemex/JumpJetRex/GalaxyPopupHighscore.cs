/*
 * Sets the highscore popup title from the current save's game mode. The adventure title is used
 * unless the mode is Rage Quit Rex or speedrun.
 */
using UnityEngine;
using Seltemex.Libs;
using TMPro;

namespace Seltemex.JumpJetRex {
	public class GalaxyPopupHighscore : GameBehavior {

		public TextMeshPro titleText;

		// Use this for initialization
		void Start () {
			titleText.text = Language.Get("ADVENTURE TITLE", titleText);
			if (AppManager.CurrentSave.GameMode == GameModes.RageQuitRex) {
				titleText.text = Language.Get("RAGE QUIT REX TITLE", titleText);
			}
			else if (AppManager.CurrentSave.GameMode == GameModes.SpeedRun) {
				titleText.text = Language.Get("SPEEDRUN REX TITLE", titleText);
			}
		}
	}

}
