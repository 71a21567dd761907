/*
 * Shows the localized lines "SCENE 3-1" to "SCENE 3-7" one at a time, each fading in over one
 * second. A continue button fades in and input is accepted only after the text has fully appeared.
 * Each press advances to the next line, the seventh fades out and closes, and Start closes at
 * once.
 */
using DG.Tweening;
using TMPro;
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class NGUI_NegaRexSpeech : GuiBehavior
	{
		public TextMeshPro text;
		SimpleTouchControl button;
		tk2dSprite buttonSprite;

		private int index;
		bool listenForKeyPress;

		private void Awake()
		{
			button = GetComponentInChildren<SimpleTouchControl>(true, null);
			button.TouchEnded = OnAnyKeyPressed;
			buttonSprite = button.GetComponentInChildren<tk2dSprite>(true, null);
		}

		private void Start()
		{
			ShowIndex(1);
		}

		void OnEnable()
		{
			ShowIndex(1);
		}

		private void ShowIndex(int i)
		{
			// Input stays off and the button stays hidden until the fade-in completes.
			ListenForKeyPress = false;
			index = i;
			text.text = Language.Get("SCENE 3-"+index, text);
			Alpha = 0;
			DOTween.To(()=>Alpha, a => { Alpha = a; }, 1, 1.0f)
				.OnComplete(()=>{
					ListenForKeyPress = true;
				});
		}

		float Alpha
		{
			get { return text.color.a; }
			// Only the alpha changes, so the text keeps its colour.
			set { text.color = new Color(text.color.r, text.color.g, text.color.b, value); }
		}

		float ButtonAlpha
		{
			get { return buttonSprite.color.a; }
			// The button sprite is forced to white at the given alpha.
			set { buttonSprite.color = new Color(1, 1, 1, value); }
		}

		bool ListenForKeyPress
		{
			get { return listenForKeyPress; }
			set
			{
				listenForKeyPress = value;
				// If not listening, hide
				if (!value) {
					button.gameObject.SetActive(false);
				} else {
					button.gameObject.SetActive(true);
					ButtonAlpha = 0;
					DOTween.To(() => ButtonAlpha, a => { ButtonAlpha = a; }, 1, .35f);
				}
			}
		}

		private void OnAnyKeyPressed()
		{
			ListenForKeyPress = false;
			if (index == 7) {
				DOTween.To(() => ButtonAlpha, a => { ButtonAlpha = a; }, 0, .35f);
				DOTween.To(() => Alpha, a => { Alpha = a; }, 0, .35f)
					.OnComplete(Close);
			} else {
				ShowIndex(index+1);
			}
		}

		protected override void CheckUserInputs()
		{
			// No key, including Start, does anything until the current line has finished fading
			// in.
			if (!ListenForKeyPress) return;
			if (AppManager.MenuInputs.WasAnyKeyPressed) {
				OnAnyKeyPressed();
			}
			if (AppManager.MenuInputs.WasStartPressed)
			{
				Close();
			}
		}
	}
}
