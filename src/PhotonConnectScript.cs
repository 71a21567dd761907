/*
 * Component that holds a configurable room name, set to "DevRoom" by default.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.GameMode;
using Seltemex.JumpJetRex.Player;

public class PhotonConnectScript : MonoBehaviour {
	
	public string roomName = "DevRoom";
}
