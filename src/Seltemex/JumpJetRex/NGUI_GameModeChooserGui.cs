/*
 * A game mode chooser. Each mode button closes the dialog and then dispatches confirmed with its
 * mode, and cancel closes it and dispatches cancelled. Hovering or selecting a button moves the
 * cursor to it, and cancel hides the cursor. The cursor starts on adventure.
 */
using System;
using UnityEngine;
using Seltemex.Core;

namespace Seltemex.JumpJetRex {
	public class NGUI_GameModeChooserGui : GuiBehavior
	{

		public Action cancelled;
		public Action<GameModes> confirmed;

		public Transform cursor;

		public UIButton adventureButton;
		public UIButton rageQuitRexButton;
		public UIButton speedRunnerButton;
		public UIButton cancelButton;

		void Start(){
			EventDelegate.Add(adventureButton.onClick, () =>
			{
				// Close comes before the dispatch on every button, so handlers run after this
				// dialog has been closed.
				Close();
				Dispatch(confirmed, GameModes.Adventure);
			});
			EventDelegate.Add(adventureButton.GetComponent<UIEventTrigger>().onSelect, OnAdventureSelected);
			EventDelegate.Add(adventureButton.GetComponent<UIEventTrigger>().onHoverOver, OnAdventureSelected);

			EventDelegate.Add(rageQuitRexButton.onClick, () =>
			{
				Close();
				Dispatch(confirmed, GameModes.RageQuitRex);
			});
			EventDelegate.Add(rageQuitRexButton.GetComponent<UIEventTrigger>().onSelect, OnRageQuitSelected);
			EventDelegate.Add(rageQuitRexButton.GetComponent<UIEventTrigger>().onHoverOver, OnRageQuitSelected);

			EventDelegate.Add(speedRunnerButton.onClick, () =>
			{
				Close();
				Dispatch(confirmed, GameModes.SpeedRun);
			});
			EventDelegate.Add(speedRunnerButton.GetComponent<UIEventTrigger>().onSelect, OnSpeedrunSelected);
			EventDelegate.Add(speedRunnerButton.GetComponent<UIEventTrigger>().onHoverOver, OnSpeedrunSelected);

			EventDelegate.Add(cancelButton.onClick, () =>
			{
				Close();
				Dispatch(cancelled);
			});
			EventDelegate.Add(cancelButton.GetComponent<UIEventTrigger>().onSelect, OnCancelSelected);
			EventDelegate.Add(cancelButton.GetComponent<UIEventTrigger>().onHoverOver, OnCancelSelected);

			CursorTarget = adventureButton;
		}

		public void OnAdventureSelected()
		{
			CursorTarget = adventureButton;
		}

		public void OnRageQuitSelected()
		{
			CursorTarget = rageQuitRexButton;
		}

		public void OnSpeedrunSelected()
		{
			CursorTarget = speedRunnerButton;

		}
		public void OnCancelSelected()
		{
			// The cancel button gets no cursor, so it is hidden.
			CursorTarget = null;
		}

		/// <summary>
		/// Write-only. Null hides the cursor; otherwise only its y moves, to 0.092 below the
		/// button, and x stays as it was, so a button at y 1.0 puts the cursor at 0.908.
		/// </summary>
		public UIButton CursorTarget
		{
			set
			{
				cursor.gameObject.SetActive(value != null);
				if (value != null)
				{
					var pos = cursor.transform.position;
					pos.y = value.transform.position.y - .092f;
					cursor.transform.position = pos;
				}
			}
		}

	}
}
