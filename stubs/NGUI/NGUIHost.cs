// Stand-in for NGUI: the stand-in's own host calls (not NGUI's) for what a player does with the mouse: click, hover, select, open a list.
using System.Collections.Generic;
using UnityEngine;

public static class NGUIHost
{
	/// <summary>
	/// Clicks the widget: runs its UIButton's onClick if the button is enabled, and flips its
	/// UIToggle (a toggle in a group that is already on stays on).
	/// </summary>
	public static void Click(GameObject widget)
	{
		if (widget == null || !widget.activeInHierarchy) return;
		var button = widget.GetComponent<UIButton>();
		if (button != null && button.isEnabled) EventDelegate.Execute(button.onClick);
		var toggle = widget.GetComponent<UIToggle>();
		if (toggle != null && toggle.enabled && (toggle.group == 0 || !toggle.value)) toggle.value = !toggle.value;
	}

	/// <summary>
	/// The pointer moves over the widget: runs its UIEventTrigger's onHoverOver.
	/// </summary>
	public static void Hover(GameObject widget)
	{
		var trigger = ActiveTrigger(widget);
		if (trigger != null) EventDelegate.Execute(trigger.onHoverOver);
	}

	/// <summary>
	/// The widget gets the selection (keys or pad): runs its UIEventTrigger's onSelect.
	/// </summary>
	public static void Select(GameObject widget)
	{
		var trigger = ActiveTrigger(widget);
		if (trigger != null) EventDelegate.Execute(trigger.onSelect);
	}

	/// <summary>
	/// Opens the drop-down list (raising its opened event) and gives back its item labels.
	/// </summary>
	public static List<UILabel> OpenPopup(UIPopupList popup)
	{
		return popup.Open();
	}

	static UIEventTrigger ActiveTrigger(GameObject widget)
	{
		if (widget == null || !widget.activeInHierarchy) return null;
		var trigger = widget.GetComponent<UIEventTrigger>();
		if (trigger == null || !trigger.enabled) return null;
		return trigger;
	}
}
