/*
 * Counts down from 10 to 0, once per second, on a prompt to keep a new screen mode. It reports a
 * revert unless apply or cancel is pressed first. Each of these endings stops the countdown and
 * dispatches applyClicked or revertClicked.
 */
using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class NGUI_MainSettingsConfirmResScript : GameBehavior
	{
		public UIButton cancelButton, applyButton;
		public TextMeshPro countdownText;
		public Action revertClicked, applyClicked;

		bool wasStarted;

		private void Start()
		{
			wasStarted = true;
			EventDelegate.Add(applyButton.onClick, () => { Close(true); });
			EventDelegate.Add(cancelButton.onClick, () => { Close(false); });
			StartCoroutine(_UpdateRevertText());
		}

		/// <summary>
		/// Reshowing the panel restarts the countdown. The first enable is skipped because Start
		/// starts it then.
		/// </summary>
		private void OnEnable()
		{
			if (wasStarted) {
				StartCoroutine(_UpdateRevertText());
			}
		}

		private void Close(bool apply)
		{
			StopAllCoroutines();
			Dispatch(apply ? applyClicked : revertClicked);
		}

		private IEnumerator _UpdateRevertText()
		{
			// i takes 11 values from 10 down to 0, so the automatic revert follows about 11
			// seconds of waits.
			for (int i = 11; i-- > 0;) {
				countdownText.text = Language.Get("REVERTING IN", countdownText)+i;
				yield return StartCoroutine(CoroutineUtils.WaitForRealSeconds(1f));
			}
			Close(false);
		}
	}
}
