// Stand-in for NGUI: UIRect and the widgets (UIWidget, UISprite, UILabel), which keep their anchors, colour and text.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>
	/// One side's anchor: a relative point of the target (0..1) plus an offset in pixels.
	/// </summary>
	public class AnchorPoint
	{
		public float relative;
		public float absolute;

		public AnchorPoint() { }

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = absolute;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
}

public class UIWidget : UIRect
{
	Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}
}

public class UISprite : UIWidget
{
}

public class UILabel : UIWidget
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
