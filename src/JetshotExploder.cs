/*
 * Explodes the parent jetshot of any KillJets-tagged collider entering this trigger.
 */
using UnityEngine;

public class JetshotExploder : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D col) {
		if (col.CompareTag(GameTags.KillJets)) {
			col.GetComponentInParent<JetshotScript>().Explode();
		}
	}
} // End of class
