/*
 * Cross-fades two sprite animators forever: one starts visible and fades out while the other fades
 * in from zero. Each coroutine restarts itself with the fade direction flipped, and a fading-out
 * animator advances its frame by 2 before restarting.
 */
using UnityEngine;
using System.Collections;
using Seltemex.JumpJetRex;

public class MilkyWayAnimator : MonoBehaviour
{
	public tk2dSpriteAnimator animator0, animator1;

	float maxAlpha = 1;
	int maxFrame = 33;
	float fps = 2;

	void Start()
	{
		StartCoroutine(_AnimateSprite(animator0, 0, false));
		StartCoroutine(_AnimateSprite(animator1, 1, true));
	}


	IEnumerator _AnimateSprite(tk2dSpriteAnimator animator, float frame, bool fadeIn)
	{
		animator.SetFrame(Mathf.RoundToInt(frame));
		tk2dSprite sprite = animator.GetComponentInChildren<tk2dSprite>();

		if (fadeIn)
		{
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0);

			while (sprite.color.a < maxAlpha)
			{
				// At fps 2 each fade lasts about half a second.
				sprite.color += new Color(0, 0, 0, Time.deltaTime * fps);
				yield return null;
			}
		}

		else
		{

			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, maxAlpha);

			while (sprite.color.a > 0)
			{
				sprite.color -= new Color(0, 0, 0, Time.deltaTime * fps);
				yield return null;
			}

			frame += 2;
		}

		// Wraps the frame index: 32 + 2 = 34 becomes 1.
		if (frame >= maxFrame)
		{
			frame -= maxFrame;
		}
		StartCoroutine(_AnimateSprite(animator, frame, !fadeIn));
	}

	void Update()
	{
	}
}
