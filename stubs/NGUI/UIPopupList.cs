// Stand-in for NGUI: UIPopupList, a drop-down list of strings with the local `opened` event, raised with the list's labels when it opens.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();

	/// <summary>
	/// Not in stock NGUI: raised with the item labels each time the list opens.
	/// </summary>
	public event Action<List<UILabel>> opened;

	string mValue;
	GameObject mDropDown;

	public string value
	{
		get { return mValue; }
		set { mValue = value; }
	}

	public void AddItem(string text)
	{
		items.Add(text);
	}

	/// <summary>
	/// Opens the list: builds one label per item under a new drop-down child, replacing the one
	/// from an earlier opening, then raises opened. The host opens it with NGUIHost.OpenPopup.
	/// </summary>
	internal List<UILabel> Open()
	{
		if (mDropDown != null) Destroy(mDropDown);
		mDropDown = NGUITools.AddChild(gameObject);
		mDropDown.name = "Drop-down List";
		var labels = new List<UILabel>();
		foreach (var item in items) {
			var go = NGUITools.AddChild(mDropDown);
			go.name = item;
			var label = go.AddComponent<UILabel>();
			label.text = item;
			labels.Add(label);
		}
		if (opened != null) opened(labels);
		return labels;
	}
}
