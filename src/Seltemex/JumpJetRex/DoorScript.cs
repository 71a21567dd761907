/*
 * Implements a door whose state is whichever of its Open and Closed children is active. It opens
 * itself once every listed beholder is dead, and it explodes jet shots that touch it.
 */
namespace Seltemex.JumpJetRex
{
	using Seltemex.Sound;
		
	using UnityEngine;
	using System.Collections.Generic;

	public class DoorScript : GameBehavior {
		public List<BeholderScript> beholders = new List<BeholderScript>();
		public Transform Open;
		public Transform Closed;
		public bool IsOpenedForever;

		private bool isDisabled;

		void Update()
		{
			if(IsOpened || beholders.Count == 0)
				return;
			// Walks backwards so that Remove does not skip the next entry; null entries are
			// skipped and kept.
			for(int i=beholders.Count; i-->0;)
			{
				if(beholders[i] == null) continue;
				if(beholders[i].IsDead) beholders.Remove(beholders[i]);
			}
			if(beholders.Count == 0)
				IsOpened = true;
		}

		public bool IsOpened 
		{
			get { return Open.gameObject.activeSelf; }
			set
			{
				// A door marked as opened forever ignores requests to close.
				if(IsOpenedForever && !value) return;
				if(isDisabled) return;
				Open.gameObject.SetActive(value);
				Closed.gameObject.SetActive(!value);
			}
		}

		void OnTriggerEnter2D(Collider2D col)
		{
			if(col.CompareTag(GameTags.KillJets))
				col.GetComponentInParent<JetshotScript>().Explode(true);
		}
	}
}
