/*
 * Replaces a TextMeshPro's text with the Language string for its key on Start and on each enable,
 * wrapped in the prefix and suffix. An empty key is first filled from the current text, and that
 * key is kept for later calls. Keys are looked up upper-cased and trimmed.
 */
using UnityEngine;
using Seltemex.JumpJetRex;

namespace Seltemex.JumpJetRex
{
public class TextMeshProLocalizer : GameBehavior {
	
	
		public string key;
		public bool debug;
	
		public string suffix = string.Empty;
		public string prefix = string.Empty;
	
		void Start () {
			CheckKey();
		}
		
		void OnEnable() {
			CheckKey();
		}
		
		private void CheckKey () {
			var textMesh = GetComponent<TMPro.TextMeshPro>();
			if (textMesh){
				if (key == null || key == string.Empty){
					key = textMesh.text;
				}
				if (key != null && key != string.Empty){
				
					var text = prefix + Language.Get(key.ToUpper().Trim(), null, textMesh) + suffix;
					
					textMesh.text = text;
				}
			}
		}
	}
}
