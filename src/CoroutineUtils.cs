/*
 * Coroutine that yields once per frame until the given number of real seconds has passed,
 * unaffected by Time.timeScale.
 */
using UnityEngine;
using System.Collections;

public static class CoroutineUtils {
	public static IEnumerator WaitForRealSeconds(float time) {
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time) {
			yield return null;
		}
	}
}
