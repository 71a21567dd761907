/*
 * Runs a conveyor that carries globs between two end sprites. Start hides the template glob and
 * treats a z rotation of exactly 0 as vertical. It optionally snaps the ends to tiles, then
 * stretches the middle tiled sprite between them and loops spawning clones. Each clone moves from
 * the bottom to the top, or top to bottom when reversed, at moveSpeed. It plays its out animation
 * near the end and is destroyed on arrival, unless it has attached to a player.
 */
using System.Collections;
using UnityEngine;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex
{
	public class GlobStretcherScript : GameBehavior
	{
		public GlobScript globPrefab;

		public float initialDelay;

		public Transform topSprite;

		public Transform bottomSprite;

		public tk2dTiledSprite midSprite;

		private bool isVertical = true;

		public bool reverseDirection;

		public float spawnRate = 1f;

		public float moveSpeed = 0.5f;

		public bool autoStretch = true;

		private void Start()
		{
			globPrefab.IsActive = false;
			isVertical = base.transform.eulerAngles.z == 0f;
			if (autoStretch)
			{
				SizeEnds();
			}
			SizeMiddle();
			StartCoroutine(_AddConveyorBlobs());
		}

		private IEnumerator _AddConveyorBlobs()
		{
			while (true)
			{
				// initialDelay adds only to the first wait; Max keeps a negative sum at 0. For
				// example, spawnRate 1 and initialDelay 2 wait 3 seconds, then 1 second each time.
				yield return new WaitForSeconds(Mathf.Max(0f, spawnRate + initialDelay));
				initialDelay = 0f;
				StartCoroutine(_AddGlob(reverseDirection ? Direction.Down : Direction.Up, moveSpeed));
			}
		}

		private IEnumerator _AddGlob(Direction dir, float speed)
		{
			GlobScript glob = this.Clone<GlobScript>(globPrefab, true, null);
			glob.triggered = delegate
			{
			};
			glob.GlobIn();
			glob.Pos = ((dir == Direction.Down) ? topSprite.position : bottomSprite.position);
			Vector3 endPos = ((dir == Direction.Down) ? bottomSprite.position : topSprite.position);
			bool globbingOut = false;
			float d = float.MaxValue;
			while (d > 0.02f)
			{
				glob.Pos = Vector2.MoveTowards(glob.Pos, endPos, moveSpeed * Time.deltaTime);
				d = Vector2.Distance(glob.Pos, endPos);
				// GlobOut starts within 0.05 units of the end, and the loop ends within 0.02
				// units.
				if (d < 0.05 && !globbingOut)
				{
					globbingOut = true;
					glob.GlobOut();
				}
				if (glob.isAttachedToPlayer)
				{
					// Once attached, the glob's own coroutine moves and destroys it, so the
					// conveyor stops driving it.
					yield break;
				}
				yield return null;
			}
			Destroy(glob.gameObject);
		}

		private void SizeEnds()
		{
			if (isVertical)
			{
				GameTileMaps.SnapToTile(topSprite, Direction.Up, -0.03f);
				GameTileMaps.SnapToTile(bottomSprite, Direction.Down, 0.3f);
			}
			else
			{
				GameTileMaps.SnapToTile(topSprite, Direction.Left, 0.27f);
				GameTileMaps.SnapToTile(bottomSprite, Direction.Right, -0.06f);
			}
		}

		private void SizeMiddle()
		{
			float dist = Mathf.Abs(topSprite.localPosition.y - bottomSprite.localPosition.y);
			// Places the middle sprite halfway between the two end sprites.
			midSprite.transform.position = topSprite.position - (topSprite.position - bottomSprite.position) * 0.5f;
			// The tiled height is the end gap times 100; for example, a gap of 1.5 units gives
			// 150.
			midSprite.dimensions = new Vector2(midSprite.dimensions.x, dist * 100f);
		}
	}
}
