using System;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public static class KeyboardUtils
	{
		static KeyCode[] keyboardKeys;

		/// <summary>
		/// True on the frame any keyboard key goes down. Mouse and joystick buttons don't count,
		/// unlike Input.anyKeyDown.
		/// </summary>
		public static bool anyKeyDown
		{
			get {
				if(keyboardKeys == null) {
					keyboardKeys = Array.FindAll((KeyCode[])Enum.GetValues(typeof(KeyCode)),
						key => key > KeyCode.None && key < KeyCode.Mouse0);
				}
				foreach(var key in keyboardKeys) {
					if(Input.GetKeyDown(key)) return true;
				}
				return false;
			}
		}
	}
}
