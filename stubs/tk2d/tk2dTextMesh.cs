// Stand-in for 2D Toolkit (tk2d): the text mesh (its text and colour; nothing is drawn).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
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
