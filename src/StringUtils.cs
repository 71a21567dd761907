/*
 * Joins any number of strings in order through one StringBuilder; null entries append nothing.
 */
using UnityEngine;
using System.Text;

public class StringUtils {
	public static string Concat(params string[] strings) {
		var sb = new StringBuilder();
		for(int i = 0, n = strings.Length; i < n; i++) {
			sb.Append(strings[i]);
		}
		return sb.ToString();
	}
}
