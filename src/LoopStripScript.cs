/*
 * Scrolls the object along x each frame by speed times frame time. Once the distance it has
 * travelled passes the loop point's x, it jumps back by that x instead of moving.
 */
using UnityEngine;
using Seltemex.JumpJetRex;

public class LoopStripScript : GameBehavior {
	public Transform loopPt;
	private float loopPosX;
	public float speed = -1f;
	private float totalMoveAmount = 0f;
	
	// Use this for initialization
	void Start () {
		loopPosX = loopPt.localPosition.x;
	}
	
	// Update is called once per frame
	void Update () {
		float amt = Time.deltaTime * speed;
		// The loop point's x is read only once, in Start.
		if (totalMoveAmount > loopPosX) {
			totalMoveAmount -= Mathf.Abs(loopPosX);
			transform.localPosition += new Vector3(loopPosX, 0, 0);
		}
		else {
			totalMoveAmount += Mathf.Abs(amt);
			transform.localPosition += new Vector3(amt, 0, 0);
		}
	}
}
