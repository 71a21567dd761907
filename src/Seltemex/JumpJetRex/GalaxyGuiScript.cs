/*
 * Drives the galaxy map overlay: it shows the collected and total star counts and the coin count,
 * picks which popup to show for the selected planet, and starts that planet's level. Assigning
 * CurrentPlanet is the single path that rebuilds the popups, and Refresh simply reassigns it. Both
 * the go button and the menu OK input end in GoButtonPressed, which loads a level only while
 * IsLaunchEnabled is true. LateUpdate polls the coin count and pins the top bar to the camera's
 * top edge every frame.
 */
using System;
using UnityEngine;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex
{
    public class GalaxyGuiScript : GuiBehavior {
	
		public delegate void FadeCompleted();
	
		public GalaxyPopupScript levelPopup;
		public GalaxyPopupScript levelPopupBasic;
		public Transform simplePopup;
		
		public Transform globalHighScoresButton;
	
		public static bool debugHide;

		public TMPro.TextMeshPro totalStarsText;
		public TMPro.TextMeshPro coinsText;
	
		public Transform topContainer;
		public Transform topLeftPin, topRightPin;
		
		public tk2dSprite goButton;
	
		public Transform normalStar;
		public Transform timeStar;
		public Transform deathStar;
	
		public FadeCompleted fadeCompleted;
	
		private bool isLaunchEnabled;
	
		private float bottomOffset;
	
		/// <summary>
		/// Starts at -1 so the first UpdateCoins call differs from any non-negative saved count and
		/// writes the text.
		/// </summary>
		private int numCoins = -1;
	
		public bool IsLaunchEnabled {
			get { return isLaunchEnabled; }
			private set {
				isLaunchEnabled = value;
			}
		}
	
		GalaxyPlanetScript _currentPlanet;
		public GalaxyPlanetScript CurrentPlanet {
			get { return _currentPlanet; }
			set {
				_currentPlanet = value;
				
				// Popups show only for a non-null planet whose triggerGalaxyGui is set. All three
				// are hidden first, so switching planets never leaves an old popup visible.
				var show = _currentPlanet != null && _currentPlanet.triggerGalaxyGui;
				levelPopup.Hide(false);
				levelPopupBasic.Hide(false);
				simplePopup.gameObject.SetActive(false);
				
				if (show){
					// Priority order: a highscore planet gets the simple popup at its position, a
					// timed level gets the full popup, and any other level gets the basic one.
					if (_currentPlanet.isHighscorePlanet){
						simplePopup.position = _currentPlanet.Pos;
						simplePopup.gameObject.SetActive(true);
					}
					else if (_currentPlanet.LevelData.isTimedLevel){
						levelPopup.Show(_currentPlanet);
					}
					else {
						levelPopupBasic.Show(_currentPlanet);
					}
				}
			
			}
		}
	
		StarGuiScript starScript;
		void Start () {
			bottomOffset = 1f;
			CurrentPlanet = null;
		
			var stars = AppManager.CurrentSave.NumStarsCollected();
			
			// Pads counts below ten with a zero, so 7 of 90 stars reads "07/90" and 12 reads
			// "12/90".
			totalStarsText.text = (stars < 10 ? "0" : string.Empty) + stars + "/" + AppManager.CurrentSave.NumStarsTotal;
			
			UpdateCoins();
			
			var go = goButton.GetComponent<SimpleTouchControl>();
			// Assigns rather than adds, so any handler already on TouchStarted is replaced.
			go.TouchStarted = new System.Action(GoButtonPressed);
			
			starScript = GetComponentInChildren<StarGuiScript>();
			
			globalHighScoresButton.gameObject.SetActive(false);
			
			levelPopup.IsActive = false;
			levelPopupBasic.IsActive = false;
			simplePopup.gameObject.SetActive(false);
		}
	
		private void UpdateCoins () {
			// Rewrites the text only when the saved count has changed since the last call.
			if (numCoins != AppManager.CurrentSave.NumCoins){
				numCoins = AppManager.CurrentSave.NumCoins;
				coinsText.text = GameUtils.FormatCoins(numCoins);
			}
		}
	
		public void Refresh () {
			CurrentPlanet = _currentPlanet;
		}
		
		void Update () {
			// The OK input needs both the launch flag and a selected planet. GoButtonPressed
			// checks the flag again because touch calls it directly.
			if (IsLaunchEnabled && AppManager.MenuInputs.WasOkPressed && CurrentPlanet != null){	
				GoButtonPressed();
			}
		}
	
		void GoButtonPressed () {
			if (!IsLaunchEnabled){ return; }
			GalaxyManager.instance.LoadLevel(CurrentPlanet);
		}
	
		
	
		void LateUpdate () {
			UpdateCoins();

			var cam = AppManager.Camera;
			
			
			
			Vector2 localPos = cam.transform.position;
			localPos.y -= (cam.height * 0.5f) + bottomOffset;
			
			localPos = cam.transform.position;
			// Puts the container at the camera's top edge. The pins below sit at plus or minus
			// half the camera width in its local space, so a width of 20 puts them at x = 10 and x
			// = -10.
			localPos.y += (cam.height * 0.5f);
			topContainer.position = localPos;
			
			var pinScale = AppManager.Gui.scale * 1.2f;
			topRightPin.localPosition = new Vector2(cam.width * 0.5f, 0);
			topRightPin.localScale = pinScale;
			
			topLeftPin.localPosition = new Vector2(-cam.width * 0.5f, 0);
			topLeftPin.localScale = pinScale;
			
			// While set, this moves the GUI 1000 units further left on every frame, keeping it off
			// screen.
			if (debugHide){
				transform.position += Vector3.left * 1000;
			}
		}
    }
}
