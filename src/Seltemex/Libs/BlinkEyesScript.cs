/*
 * Blinks eyes by swapping which of two transforms is active. After a random wait of 1 to 6
 * seconds, the eyes close for 0.1 seconds. About one time in five, they blink a second time.
 */
using UnityEngine;
using System.Collections;

namespace Seltemex.Libs {
public class BlinkEyesScript : MonoBehaviour
{
    public Transform open;
    public Transform close;
	private float minBlinkTime = 1f;
	private float maxBlinkTime = 6f;
    
    // Use this for initialization
    void Start()
    {
		StartCoroutine(_Blink());
    }
	
	IEnumerator _Blink() {
		
		yield return new WaitForSeconds(Random.RandomRange(minBlinkTime, maxBlinkTime));
		
		// Skips the blink if the open eyes are not active.
		if (open.gameObject.activeSelf) {
			OpenEyes(false);
			yield return new WaitForSeconds(0.1f);
			OpenEyes(true);
			if (Random.RandomRange(0f, 1f) < 0.2f) {
				yield return new WaitForSeconds(0.1f);
				OpenEyes(false);
				yield return new WaitForSeconds(0.1f);
				OpenEyes(true);
			}
		}
		
		// Schedules the next blink as a new coroutine.
		StartCoroutine(_Blink());
	}
	
	void OpenEyes(bool isOpen) {
		close.gameObject.SetActive(!isOpen);
		open.gameObject.SetActive(isOpen);
	}
    
}
}
