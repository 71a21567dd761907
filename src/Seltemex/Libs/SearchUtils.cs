/*
 * Collects the GameObjects beneath a parent at any depth, optionally only those with a given tag,
 * always leaving out the parent itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Seltemex.Libs {
	public class SearchUtils : MonoBehaviour {

		public static GameObject[] GetChildGameObjects(GameObject parent) {
			return GetChildGameObjects(parent, null);
		}

		public static GameObject[] GetChildGameObjects(GameObject parent, string tag) {
			// By default this skips inactive descendants; a null tag keeps every one that remains.
			var transforms = parent.GetComponentsInChildren<Transform>();
			var results = new List<GameObject>();
			foreach(var t in transforms) {
				if(t != parent.transform) {
					if(tag == null || t.CompareTag(tag)) {
						results.Add(t.gameObject);
					}
				}
			}
			return results.ToArray();
		}
	}
}
