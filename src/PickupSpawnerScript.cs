/*
 * Component that holds an orb prefab transform set in the inspector and defines no behavior.
 */
using UnityEngine;

using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using Seltemex.JumpJetRex.Powerups;

public class PickupSpawnerScript : MonoBehaviour {

	public Transform orbPrefab;

	
	
}
