using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The keyboard bindings: two keys (slots 0 and 1) for each action, stored in keys at
	/// (int)type * NumSlots + slot. Keyboard players share one map.
	/// </summary>
	[Serializable]
	public class KeyMaps : IDeserializationCallback
	{
		public enum Type { MoveLeft, MoveRight, Jump, Dash, Drop, Flip, Rocket, Open, Restart }

		public const int NumSlots = 2;

		// Slot 0, slot 1 for each Type in order. Up/W and Down/S also move through menus.
		static readonly KeyCode[] defaultKeys = {
			KeyCode.LeftArrow, KeyCode.A,		// MoveLeft
			KeyCode.RightArrow, KeyCode.D,		// MoveRight
			KeyCode.Z, KeyCode.J,				// Jump
			KeyCode.X, KeyCode.LeftShift,		// Dash
			KeyCode.DownArrow, KeyCode.S,		// Drop
			KeyCode.V, KeyCode.Q,				// Flip
			KeyCode.C, KeyCode.L,				// Rocket
			KeyCode.UpArrow, KeyCode.W,			// Open
			KeyCode.R, KeyCode.None,			// Restart
		};

		public KeyCode[] keys;

		public KeyMaps()
		{
			keys = (KeyCode[])defaultKeys.Clone();
		}

		public KeyCode Get(Type type, int index)
		{
			return keys[Slot(type, index)];
		}

		/// <summary>
		/// Binds key to the action's slot. With swap, an action that already had this key takes
		/// the slot's old key, so no key drives two actions.
		/// </summary>
		public void Set(Type type, KeyCode key, int index, bool swap)
		{
			int slot = Slot(type, index);
			if (swap) {
				int other = Array.IndexOf(keys, key);
				if (other >= 0 && other != slot) keys[other] = keys[slot];
			}
			keys[slot] = key;
		}

		public KeyMaps Clone()
		{
			return new KeyMaps { keys = (KeyCode[])keys.Clone() };
		}

		static int Slot(Type type, int index)
		{
			return (int)type * NumSlots + index;
		}

		/// <summary>
		/// A stored map that lacks some bindings gets the defaults for them.
		/// </summary>
		public void OnDeserialization(object sender)
		{
			if (keys != null && keys.Length >= defaultKeys.Length) return;
			var loaded = keys ?? new KeyCode[0];
			keys = (KeyCode[])defaultKeys.Clone();
			Array.Copy(loaded, keys, loaded.Length);
		}
	}
}
