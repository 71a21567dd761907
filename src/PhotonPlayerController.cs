/*
 * Empty GameBehavior subclass that adds no fields or behavior of its own.
 */
using UnityEngine;
using Seltemex.JumpJetRex.Player;
using Seltemex.JumpJetRex.Levels.Dynamic;
using Seltemex.JumpJetRex;

public class PhotonPlayerController : GameBehavior {
	
	

}
