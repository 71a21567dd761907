/*
 * A difficulty chooser with easy and normal buttons. A click dispatches the matching callback and
 * plays the start chime, and hovering or selecting a button moves the cursor beside it. The cursor
 * starts on normal, and SetGameMode sets the localized title.
 */
using System;
using UnityEngine;
using Seltemex.Core;
using TMPro;


namespace Seltemex.JumpJetRex
{
	public class NGUI_GameDifficultyChooser : GuiBehavior
	{
		public Transform cursor;
		public TextMeshPro title;

		public UIButton easyButton;
		public UIButton normalButton;

		public Action easyClicked;
		public Action normalClicked;

		void Start()
		{
			EventDelegate.Add(easyButton.onClick, () =>
			{
				Dispatch(easyClicked);
                Sounds.Play(Sounds.Fx_StartChime, 1f, 0, 1);
            });
			EventDelegate.Add(easyButton.GetComponent<UIEventTrigger>().onHoverOver, onEasySelected);
			EventDelegate.Add(easyButton.GetComponent<UIEventTrigger>().onSelect, onEasySelected);

			EventDelegate.Add(normalButton.onClick, () =>
			{
				Dispatch(normalClicked);
				Sounds.Play(Sounds.Fx_StartChime, 1f, 0, 1);
			});
			EventDelegate.Add(normalButton.GetComponent<UIEventTrigger>().onHoverOver, onNormalSelected);
			EventDelegate.Add(normalButton.GetComponent<UIEventTrigger>().onSelect, onNormalSelected);

			PositionCursor(normalButton);
		}

		public void SetGameMode(GameModes mode)
		{
			// Any mode not listed below leaves the title unchanged.
			if (mode == GameModes.RageQuitRex)
			{
				title.text = Language.Get("RAGE QUIT REX TITLE", title);
			}
			else if (mode == GameModes.Adventure)
			{
				title.text = Language.Get("ADVENTURE TITLE", title);
			}else if(mode == GameModes.SpeedRun){
				title.text = Language.Get("SPEEDRUN TITLE", title);

			}
		}

		void onEasySelected()
		{
			PositionCursor(easyButton);
		}

		void onNormalSelected()
		{
			PositionCursor(normalButton);
		}

		void PositionCursor(UIButton button)
		{
			// Places the cursor 0.3 units left of the button, at the same height and depth.
			cursor.position = button.transform.position - new Vector3(.3f, 0, 0);
		}
	}
}
