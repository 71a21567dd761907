/*
 * Deactivates its object at Awake with probability set by chance.
 */
using UnityEngine;

public class DisableOnAwakeScript : MonoBehaviour {
	public float chance = 1f;
	// Use this for initialization
	void Awake () {
		if (Random.Range (0f, 1f) < chance) {
			gameObject.SetActive(false);	
		}
	}		
}
