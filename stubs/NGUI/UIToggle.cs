// Stand-in for NGUI: UIToggle, a checkbox or (with a group) a radio button; onChange runs when its value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	/// <summary>
	/// Toggles sharing a non-zero group are radio buttons: turning one on turns the others off.
	/// </summary>
	public int group;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			if (value && group != 0) {
				foreach (var other in FindObjectsOfType<UIToggle>()) {
					if (other != this && other.group == group) other.value = false;
				}
			}
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}
}
