/*
 * Builds a width-by-height texture filled with one colour, then calls Apply so the pixels upload
 * before the texture is returned.
 */
using UnityEngine;

public class TextureUtils : MonoBehaviour {
	public static Texture2D Create(int width, int height, Color color) {
		var colors = new Color[width * height];
		for(int i = 0, n = colors.Length; i < n; ++i) {
			colors[i] = color;
		}

		var texture = new Texture2D(width, height);
		texture.SetPixels(colors);
		texture.Apply();
		return texture;
	}
}
