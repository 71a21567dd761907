/*
 * Serves as the base for menu screens. Every frame Update calls UpdateLayout, then reads menu
 * input unless a transition is running. TransitionIn blocks input until its 0.5 s wait ends. Close
 * acts only when this object is the active GUI: it resets menu inputs, closes the GUI through
 * AppManager.Gui, then dispatches the closed callback.
 */
using UnityEngine;
using System.Collections;


using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex {
	public class GuiBehavior : GameBehavior {
	
		public bool enableAutoClose = true;
		
		protected bool isInTransition = false;
		
		private System.Action _closed;
		public System.Action closed {
			get { return _closed; }
			set { _closed = value; }
		}
	
		public bool IsActiveGui {
			get {
				if (AppManager.Gui.ActiveGui == null || AppManager.Gui.ActiveGui.gameObject != gameObject){
					return false;
				}
				return true;
			}
		}
	
		void Update () {
			UpdateLayout();
			
			if (isInTransition){ return; }
			
			CheckUserInputs();
		}
		
		public virtual void UpdateLayout () {
			
		}
	
		protected virtual void CheckUserInputs () {
			// Back closes only while enableAutoClose is set, while start always closes.
			if ((enableAutoClose && AppManager.MenuInputs.WasBackPressed) || AppManager.MenuInputs.WasStartPressed){
				Close();
			}
		}
		
		public virtual void TransitionIn () {
			isInTransition = true;
			StartCoroutine(_TransitionIn());
		}
		
		protected virtual IEnumerator _TransitionIn () {
			yield return StartCoroutine(CoroutineUtils.WaitForRealSeconds(0.5f));
			isInTransition = false;
		}
		
		public virtual void Close () {
			// Screens that are not the active GUI ignore Close, so neither the inputs nor the
			// callback are touched.
			if (!IsActiveGui){ return; }
			AppManager.MenuInputs.Reset();
			AppManager.Gui.Close();
			Dispatch(closed);
		}
	}
}
