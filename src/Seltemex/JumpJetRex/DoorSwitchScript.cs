namespace Seltemex.JumpJetRex
{
	using Player;
	using UnityEngine;
	using System.Collections;
	using System;

	public class DoorSwitchScript : GameBehavior {
		public tk2dSprite computerSprite;
		public Transform TargetDoor;
		public Transform TargetDoor2;
		public tk2dTextMesh countdownText;
		[Range(0,60)]
		public float OpenDuration = 2f;

		private DoorScript door1Script;
		private DoorScript door2Script;
		private bool isOpen;
		
		#if UNITY_EDITOR
		public bool muteAudio=false;
		#else
		[HideInInspector]
		public bool muteAudio=false;
		#endif
		[HideInInspector]
		public Action doorUnlocked;

		void Start()
		{
			countdownText.gameObject.SetActive(false);
			if(TargetDoor)
				door1Script = TargetDoor.GetComponentInChildren<DoorScript>();
			if(TargetDoor2)
				door2Script = TargetDoor2.GetComponentInChildren<DoorScript>();
		}

		float ClockTime
		{
			get
			{
				if(GameManager && GameManager.LevelData.isTimedLevel && !GameManager.activeBonusRoom)
					return GameManager.ClockTime;
				return Time.time;
			}
		}
		
		private float openedTime;

		private int remainingTime = -1;

		// Update is called once per frame
		void Update () 
		{
			if(countdownText.gameObject.activeSelf)
			{
				int time = Mathf.RoundToInt(openedTime+OpenDuration-ClockTime);
				if(time != remainingTime)
				{
					remainingTime = time;
					countdownText.text = remainingTime + string.Empty;
				}
			}
			if(door1Script != null && door1Script.IsOpenedForever && !IsOpen)
			{
				OpenDuration = 0;
				IsOpen = true;
			}
			if(door2Script != null && door2Script.IsOpenedForever && !IsOpen)
			{
				OpenDuration = 0;
				IsOpen = true;
			}
		}

		public bool IsOpen {
			get { return isOpen; }
			set {
				isOpen = value;
				computerSprite.SetSprite(value ? "SwitchUnlocked" : "SwitchLocked");

				if(isOpen && doorUnlocked != null)
					doorUnlocked();
				
				if(isOpen && !muteAudio)
				{
					Sounds.Play(Sounds.Fx_SwitchBeep);
					Sounds.Play(Sounds.Fx_SwitchOpen, volume: 1, delay:.2f);
				}

				OpenDoor(TargetDoor, isOpen);
				OpenDoor(TargetDoor2, isOpen);

				if(isOpen && OpenDuration > 0)
				{
					computerSprite.SetSprite("SwitchCountdown");
					StartCoroutine("CloseDoor");
				}
			}
		}

		void OpenDoor(Transform door, bool isOpen)
		{
			if(door == null) return;
			DoorScript d = door.GetComponentInChildren<DoorScript>();
			d.IsOpened = isOpen;
			if(OpenDuration == 0)
				d.IsOpenedForever = true;
		}

		IEnumerator CloseDoor()
		{
			countdownText.gameObject.SetActive(true);
			openedTime = ClockTime;
			while(ClockTime < openedTime+OpenDuration)
			{
				if((door1Script != null && door1Script.IsOpenedForever) 
				   || (door2Script != null && door2Script.IsOpenedForever))
				{
					countdownText.gameObject.SetActive(false);
					computerSprite.SetSprite("SwitchUnlocked");
					yield break;
				}
				yield return null;
			}
			countdownText.gameObject.SetActive(false);
			IsOpen = false;
		}

		private void OnTriggerEnter2D(Collider2D col)
		{
			PlayerScript player = col.GetComponentInParent<PlayerScript>();
			if(player && player.model.IsZombie) return;
			
			if(IsOpen)
			{
				if(OpenDuration > 0)
				{
					StopAllCoroutines();
					StartCoroutine("CloseDoor");
					Sounds.Play(Sounds.Fx_SwitchBeep);
				}
				return;
			}

			
			if(col.gameObject.CompareTag(GameTags.Player) 
			   || col.gameObject.CompareTag(GameTags.KillJets) 
			   || col.gameObject.CompareTag(GameTags.FlipCollider)
			   || col.gameObject.CompareTag(GameTags.AirCollider))
			{
				JetshotScript jet = col.GetComponentInParent<JetshotScript>();
				if(jet != null) 
				{
					jet.Explode(true);
					if(jet.isProjectile)
						Stats.SwitchTriggeredByJets();
				}
				
				IsOpen = true;
			}
		}
	}
}
