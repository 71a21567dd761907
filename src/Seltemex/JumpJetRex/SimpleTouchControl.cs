using System;
using UnityEngine;
using TMPro;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// A button on a collider, pressed by a touch or a mouse click on it: TouchStarted when the
	/// press begins, TouchEnded when it is released. The engine sends OnMouseDown and OnMouseUp to
	/// the object that was clicked.
	/// </summary>
	public class SimpleTouchControl : GameBehavior
	{
		public Action TouchStarted;
		public Action TouchEnded;

		bool isTouched;

		void OnMouseDown()
		{
			if(!enabled) return;
			isTouched = true;
			Dispatch(TouchStarted);
		}

		void OnMouseUp()
		{
			// Only a press that started on this control ends on it.
			if(!isTouched) return;
			isTouched = false;
			Dispatch(TouchEnded);
		}

		void OnDisable()
		{
			isTouched = false;
		}

		/// <summary>
		/// Sets the alpha of the texts under this control, keeping their colors.
		/// </summary>
		public void AlphaTextfields(float alpha)
		{
			foreach(var text in GetComponentsInChildren<TextMeshPro>()) {
				var c = text.color;
				text.color = new Color(c.r, c.g, c.b, alpha);
			}
			foreach(var text in GetComponentsInChildren<tk2dTextMesh>()) {
				var c = text.color;
				text.color = new Color(c.r, c.g, c.b, alpha);
			}
		}
	}
}
