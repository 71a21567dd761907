/*
 * A dialog with a title, a message and one of three button groups. The cancel path invokes
 * cancelled and then closes, and the confirm path dispatches confirmed and then closes.
 * ShowButtons can also start a timer after which the dialog cancels itself.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class NGUI_MessageDialog : GuiBehavior
	{
		public Transform okCancelGroup, cancelGroup, okGroup;
		public Action cancelled, confirmed;

		public TextMeshPro titleText, messageText;
		public UIButton cancelButton0, cancelButton1, confirmButton0, confirmButton1;

		private void Start()
		{
			EventDelegate.Add(cancelButton0.onClick, OnCancelPressed);
			EventDelegate.Add(cancelButton1.onClick, OnCancelPressed);
			EventDelegate.Add(confirmButton0.onClick, OnConfirmPressed);
			EventDelegate.Add(confirmButton1.onClick, OnConfirmPressed);
		}

		/// <summary>
		/// A type other than the three listed, such as None, leaves every button group hidden. The
		/// method returns the dialog so calls can be chained.
		/// </summary>
		public NGUI_MessageDialog ShowButtons(MessageDialogType buttonType, float timeout=-1)
		{
			okCancelGroup.gameObject.SetActive(false);
			okGroup.gameObject.SetActive(false);
			cancelGroup.gameObject.SetActive(false);

			if (buttonType == MessageDialogType.OkCancel) {
				okCancelGroup.gameObject.SetActive(true);
			} else if (buttonType == MessageDialogType.Ok) {
				okGroup.gameObject.SetActive(true);
			} else if (buttonType == MessageDialogType.Cancel) {
				cancelGroup.gameObject.SetActive(true);
			}

			// Only a positive timeout starts the timer. The default of -1 keeps the dialog open
			// until a button or Back is pressed.
			if (timeout > 0) {
				StartCoroutine(_Timeout(timeout));
			}
			return this;
		}

		private IEnumerator _Timeout(float delay)
		{
			yield return StartCoroutine(CoroutineUtils.WaitForRealSeconds(delay));
			OnCancelPressed();
		}

		public void SetText(string message, string title = null, bool localize=true)
		{
			messageText.text = localize ? Language.Get(message, messageText) : message;
			// The title is cleared first so a previous dialog's title does not linger when none is
			// given.
			titleText.text = String.Empty;
			if (title != null) titleText.text = localize ? Language.Get(title, titleText) : title;
		}

		private void OnCancelPressed()
		{
			if (cancelled != null) cancelled();
			Close();
		}

		private void OnEnable()
		{
			// Each time the dialog is enabled, the button handlers are wired again through Start.
			Start();
		}

		public override void UpdateLayout()
		{
		}

		protected override void CheckUserInputs()
		{
			if (AppManager.MenuInputs.WasBackPressed) {
				OnCancelPressed();
			}
		}

		private void OnConfirmPressed()
		{
			Dispatch(confirmed);
			Close();
		}

		public override void Close()
		{
			base.Close();
		}
	}
}
