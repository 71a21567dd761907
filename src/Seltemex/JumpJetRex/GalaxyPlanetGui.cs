/*
 * Holds scene references for a planet's progress stars, required stars and new label.
 */
using UnityEngine;
using Seltemex.Libs;
using TMPro;

namespace Seltemex.JumpJetRex {
	public class GalaxyPlanetGui : GameBehavior {
		
		public Transform progressStars;
		public Transform requiredStars;

		public Transform newText;
	}

}
