using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions {
	/// <summary>
	/// Shuffles in place with UnityEngine.Random, so a reseeded generator gives the same order again.
	/// </summary>
	public static void Shuffle<T>(this IList<T> list) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}
}
