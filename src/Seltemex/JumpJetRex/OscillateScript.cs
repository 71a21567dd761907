/*
 * Bobs the object up and down. Each frame, y moves by speed times frame time times 100, and the
 * direction flips every duration seconds.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex{
public class OscillateScript : MonoBehaviour {
	private float startTime;
	private float switchTime;
	private bool isMovingUp;
	[Range(0.00005f, 0.002f)]
	public float speed = 0.001f;
	[Range(0.5f, 5f)]
	public float duration = 1f;
	// Use this for initialization
	void Start () {
		startTime = Time.time;
		switchTime = startTime + duration;
		isMovingUp = true;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = gameObject.transform.localPosition;
		pos.y += ((isMovingUp)?speed : -speed) * Time.deltaTime * 100;
		gameObject.transform.localPosition = pos;
		// The flip only happens on the first frame after switchTime. Each leg can therefore run
		// slightly longer than duration.
		if (Time.time > switchTime) {
			isMovingUp = !isMovingUp;
			switchTime = Time.time + duration;
		}
	}
}
}
