// Stand-in for NGUI: UIButton, whose onClick list runs when the host clicks it (NGUIHost.Click) while it is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool mIsEnabled = true;

	/// <summary>
	/// False while the button is switched off or its component is disabled; a disabled button
	/// ignores clicks.
	/// </summary>
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set { mIsEnabled = value; }
	}
}
