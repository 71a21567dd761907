/*
 * Rocks the object around z toward maxRotation degrees and back, forever, as a DOTween yoyo loop.
 */
using UnityEngine;
using DG.Tweening;

public class ZRotateScript : MonoBehaviour {
	private Tweener tween;
	public int maxRotation = 20;
	public int duration = 10;

	// Use this for initialization
	void Start () {
		StartTween();
	}
	
	void StartTween() {
		Vector3 startVector = new Vector3(0, 0, maxRotation);
		
		tween = transform.DORotate(startVector, duration).SetLoops(-1, LoopType.Yoyo);
	}
	void OnDestroy() {
		// Kills the endless tween once this object is destroyed.
		tween.Kill();
	}
}
