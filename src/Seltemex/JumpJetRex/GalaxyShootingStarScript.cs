/*
 * After a random whole-second delay of 1 to 59 seconds, slides the sprite left at 4 units per
 * second for 3000 frames, then stops.
 */
using UnityEngine;
using System.Collections;
using Seltemex.JumpJetRex;

namespace Seltemex.JumpJetRex
{
	public class GalaxyShootingStarScript : GameBehavior
	{
		void Start()
		{
			StartCoroutine(_Shoot());
		}

		IEnumerator _Shoot()
		{
			int delay = Random.Range(1, 60);
			yield return new WaitForSeconds(delay);

			int numTicks = 3000;

			while (numTicks-- > 0)
			{
				var pos = Sprite.transform.localPosition;
				pos.x -= 40 * .1f * Time.deltaTime;
				Sprite.transform.localPosition = pos;
				
				yield return null;
			}
		}
	}
}
