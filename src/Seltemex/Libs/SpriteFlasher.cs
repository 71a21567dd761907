using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Seltemex.Libs
{
	/// <summary>
	/// Blinks the tk2d sprites under parent (or under this object when parent is not set): each
	/// blink shows flashColor for interval seconds, then the sprites' own colors for interval
	/// seconds. Runs in scaled time.
	/// </summary>
	public class SpriteFlasher : MonoBehaviour
	{
		public GameObject parent;
		public Color flashColor = new Color(1f, 1f, 1f, 0f);

		tk2dBaseSprite[] sprites;
		readonly List<Color> origColors = new List<Color>();
		Coroutine flashing;

		public bool IsFlashing
		{
			get { return flashing != null; }
		}

		public void Flash(int times, float interval = 0.05f)
		{
			// A new flash replaces one that is still running.
			StopFlash();
			sprites = (parent ? parent : gameObject).GetComponentsInChildren<tk2dBaseSprite>();
			origColors.Clear();
			foreach(var sprite in sprites) origColors.Add(sprite.color);
			flashing = StartCoroutine(_Flash(times, interval));
		}

		public void StopFlash()
		{
			if(flashing == null) return;
			StopCoroutine(flashing);
			flashing = null;
			RestoreColors();
		}

		void OnDisable()
		{
			// The engine stops the coroutine with the object; the sprites get their colors back.
			StopFlash();
		}

		IEnumerator _Flash(int times, float interval)
		{
			for(int i = 0; i < times; i++) {
				foreach(var sprite in sprites) {
					if(sprite) sprite.color = flashColor;
				}
				yield return new WaitForSeconds(interval);
				RestoreColors();
				yield return new WaitForSeconds(interval);
			}
			flashing = null;
		}

		void RestoreColors()
		{
			for(int i = 0; i < sprites.Length; i++) {
				if(sprites[i]) sprites[i].color = origColors[i];
			}
		}
	}
}
