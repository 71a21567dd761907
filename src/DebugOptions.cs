/*
 * Debug switches set in the inspector; in non-debug builds Start forces every flag off.
 */
using UnityEngine;

[System.Serializable]
public class DebugOptions : MonoBehaviour{
	public bool showFpsMeter;
	public bool invinciblePlayer;
	public bool ignoreStartPlatform;
	public bool muteAudio;
	public bool muteMusic;
	public bool showButtons;

	void Start(){
		if(!Debug.isDebugBuild){
			showFpsMeter=false;
			invinciblePlayer=false;
			ignoreStartPlatform=false;
			muteAudio=false;
			muteMusic=false;
			showButtons=false;
		}
	}
}
