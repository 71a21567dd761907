/*
 * Shows one layer at a time in an endless cycle. It waits delay seconds between steps, plus an
 * extra endDelay after the last layer.
 */
using UnityEngine;
using System.Collections;

public class ObjectAnimator : MonoBehaviour {
	public GameObject[] layers;
	public float delay = 1.0f;
	public float endDelay = 1.0f;
	
	private float index = -1;

	// Use this for initialization
	void Start () {
		StartCoroutine(_Animate());
	}
	
	IEnumerator _Animate () {
		if (layers != null && layers.Length > 0) {
			index++;
			
			// After the last layer, it wraps back to the first.
			if (index > layers.Length-1) {
				index = 0;
			}

			for (int i = 0; i < layers.Length; i++) {
				if (i == index) {
					layers[i].SetActive(true);
				}
				else {
					layers[i].SetActive(false);
				}
			}
			// The extra pause comes before the normal delay.
			if (index == layers.Length-1) {
				yield return new WaitForSeconds(endDelay);
			}
		}
		yield return new WaitForSeconds(delay);
		// Repeats by starting a fresh coroutine instead of looping.
		StartCoroutine(_Animate());
	
	}
}
