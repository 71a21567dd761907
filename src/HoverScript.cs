/*
 * Makes the object hover: Start saves its position and a random phase, and a self-restarting
 * coroutine nudges y up and down with pixel snapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Seltemex.Libs;

public class HoverScript : MonoBehaviour
{
	[Range(1, 10)]
	public int hoverSpeed = 5;
	int startOffset;

	Vector2 truePos;

	void Start()
	{
		truePos = transform.position;
		startOffset = UnityEngine.Random.Range(0, 36);
		StartCoroutine(_Hover());
	}

	IEnumerator _Hover()
	{
		float frameTime = UnityEngine.Random.Range(10, 15) * .01f;
		int loops = 36;
		var middle = loops * .5;
		if(startOffset > 0) {
			loops -= startOffset;
			startOffset = 0;
		}
		while(loops-- > 0) {
			// With no offset, loops counts 35 down to 0: the first 18 ticks raise y and the last
			// 18 lower it.
			truePos.y += hoverSpeed * .0005f * (loops < middle ? -1 : +1);
			transform.position = ((Vector3)truePos).SnapXY();
			yield return new WaitForSeconds(frameTime);
		}
		StartCoroutine(_Hover());
	}

	void Update ()
	{
	}
}
