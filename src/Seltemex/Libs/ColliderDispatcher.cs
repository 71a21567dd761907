using System;
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.Libs
{
	/// <summary>
	/// Sits on an object with colliders and hands its trigger and collision messages to whoever
	/// listens. Nothing is handed on while the component is disabled or its colliders are off.
	/// </summary>
	public class ColliderDispatcher : MonoBehaviour
	{
		public Action<Collider2D> triggerEnter;
		public Action<Collider2D> triggerStay;
		public Action<Collider2D> triggerExit;
		public Action<Collision2D> collisionEnter;

		/// <summary>
		/// Only colliders of players (tagged Player, with a PlayerScript above them) are handed on.
		/// </summary>
		public bool playerOnly;

		bool isActive = true;

		public bool IsActive
		{
			get { return isActive; }
			set { EnableColliders(value); }
		}

		/// <summary>
		/// Switches the colliders on this object (not its children) on or off.
		/// </summary>
		public void EnableColliders(bool value)
		{
			isActive = value;
			foreach(var collider in GetComponentsInChildren<Collider2D>(true)) {
				if(collider.gameObject == gameObject) collider.enabled = value;
			}
		}

		bool Accepts(Collider2D other)
		{
			if(!enabled || !isActive || other == null) return false;
			if(playerOnly) {
				return other.CompareTag(GameTags.Player) && other.GetComponentInParent<PlayerScript>() != null;
			}
			return true;
		}

		void OnTriggerEnter2D(Collider2D other)
		{
			if(triggerEnter != null && Accepts(other)) triggerEnter(other);
		}

		void OnTriggerStay2D(Collider2D other)
		{
			if(triggerStay != null && Accepts(other)) triggerStay(other);
		}

		void OnTriggerExit2D(Collider2D other)
		{
			if(triggerExit != null && Accepts(other)) triggerExit(other);
		}

		void OnCollisionEnter2D(Collision2D collision)
		{
			if(collisionEnter != null && Accepts(collision.collider)) collisionEnter(collision);
		}
	}
}
