/*
 * A cyclic picker over a list of strings: next and previous buttons step the index with
 * wrap-around, the label shows the entry, localized when localize is set, and changed is
 * dispatched with the new value.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Seltemex.JumpJetRex;

public class PvPModeSelector : GameBehavior
{

	public System.Action<string> changed;

	[HideInInspector]
	public List<string> modes = new List<string>
	{
		"MODE 1",
		"MODE 2",
		"MODE 3"
	};

	public bool localize = true;

	public TextMeshPro modeLabel;
	public BlockButtonScript nextButton;
	public BlockButtonScript prevButton;

	int currentIndex = 0;

	public string Value
	{
		get
		{
			return modes[currentIndex];
		}
	}

	public int Index
	{
		get { return currentIndex; }
		set { SelectIndex(value); }
	}

	void Start()
	{
		SelectIndex(currentIndex);
		nextButton.triggered = Next;
		prevButton.triggered = Prev;
	}

	void Next()
	{
		SelectIndex(currentIndex + 1);

	}

	void Prev()
	{
		SelectIndex(currentIndex - 1);
	}

	public void SelectIndex(int index)
	{
		// Selecting the current index is a no-op, with no label update or event.
		if (index == currentIndex)
			return;
		
		// Wraps both ways: with three modes, Prev from 0 selects 2 and Next from 2 selects 0.
		if (index < 0)
		{
			index = modes.Count - 1;
		}
		if (index > modes.Count - 1)
		{
			index = 0;
		}

		
		modeLabel.text = localize ? Language.Get(modes[index]) : modes[index];

		currentIndex = index;

		Dispatch(changed, modes[currentIndex]);
	}

	internal void SetModes(List<string> modes)
	{
		this.modes = modes;
		// -1 lets SelectIndex(0) pass its same-index check, so the label and changed event fire
		// for the new list.
		currentIndex = -1;
		SelectIndex(0);
	}

	public void SelectIndex(string mode)
	{
		if (modes == null)
			return;
		SelectIndex(modes.IndexOf(mode));
		
	}
}
