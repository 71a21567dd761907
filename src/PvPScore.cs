/*
 * Plain record of one player's PvP score, rank and total time.
 */
using UnityEngine;
using Seltemex.JumpJetRex.Player;

public class PvPScore {

	public int value;
	public int rank;
	public float totalTime;
	public PlayerScript instance;
	
	public int Index {
		// Requires instance to be set.
		get {return instance.PlayerIndex;}
	}
}
