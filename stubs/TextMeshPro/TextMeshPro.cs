// Stand-in for TextMeshPro (TMPro): the text component (its text and colour; nothing is drawn) and the old font asset type.
using UnityEngine;

namespace TMPro {
	public class TextMeshPro : MonoBehaviour {
		string _text = "";
		Color _color = Color.white;

		public string text {
			get { return _text; }
			set { _text = value; }
		}

		public Color color {
			get { return _color; }
			set { _color = value; }
		}
	}

	// A font asset; the fonts are missing, so one is a blank placeholder.
	public class TextMeshProFont : Object {
	}
}
