// Stand-in for NGUI: UIRoot, UIPanel, UIAtlas and TweenColor, which only keep their settings here (nothing is drawn).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// The screen height, in pixels, that the UI is laid out for.
	/// </summary>
	public int manualHeight = 720;
}

public class UIPanel : MonoBehaviour
{
}

public class UIAtlas : MonoBehaviour
{
	float mPixelSize = 1f;

	public float pixelSize
	{
		get { return mPixelSize; }
		set { mPixelSize = value; }
	}
}

public class TweenColor : MonoBehaviour
{
}
