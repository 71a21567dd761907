/*
 * A door that lights up when a player enters its trigger. Pressing open while near it fades the
 * player out and loads sceneName behind a screen fade. Awake hooks the trigger events and applies
 * the inspector lock value. IsActive has no field of its own: it is whether the active-door sprite
 * is shown.
 */
using System;
using System.Collections;

using UnityEngine;
using System.Collections.Generic;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using Seltemex;
using TMPro;

public class WarpDoorScript : GameBehavior {
	public string sceneName;
	public UnityEngine.Object sceneToLoad;

	public tk2dSprite activeDoor;
	public tk2dSprite normalDoor;
	public tk2dSprite lockedDoor;

	public bool isLocked;
	public bool ignoreUpInput;
	
	bool isLoading;

	[HideInInspector]
	public PlayerScript activePlayer;

	public Action warpTriggered;
	TextMeshPro text;
	Color32 normalTextColor;

	void Awake() {
		text = this.GetComponentInChildren<TextMeshPro>(true);
		// The original colour is kept so that unlocking can restore it after the grey locked
		// colour.
		normalTextColor = text.color;
		this.ErrorIfNull (text);

		Collisions.triggerEnter += OnDoorActivated;
		Collisions.triggerExit += OnDoorDeactivated;
		IsActive = false;
		IsLocked = isLocked;
	}

	public void SetText(string value) {
		text.text = value;
	}

	void Update() {
		if (isLoading || isLocked) return;

		if (activePlayer) {
			float d = Vector2.Distance (Pos, activePlayer.Pos);
			// The door also deactivates when the player moves more than 0.3 units away, not only
			// on trigger exit.
			if (d > 0.3f) {
				IsActive = false;
			}
		}
		
		if (IsActive && !ignoreUpInput && !activePlayer.DisableInputs && activePlayer.model.IsAlive && activePlayer.inputSource.wasOpenPressed) {
			Dispatch (warpTriggered);
			Warp(sceneName);
		}
	}

	public void Warp(string scene) {
		StartCoroutine (_FadePlayerOut ());

		// With a null or empty scene, only the player fade runs and nothing loads.
		if(scene != null && scene != string.Empty) {
			isLoading = true;
			StartCoroutine (_LoadLevel (scene));
		}
	}

	IEnumerator _FadePlayerOut() {
		AppManager.Players.Disable (true);
		activePlayer.api.Disable (true);
		tk2dSprite[] sprites = activePlayer.gameObject.GetComponentsInChildren<tk2dSprite> ();
		// Alpha falls 8 per second, so a full fade takes about 0.125 s. Only the first sprite's
		// alpha ends the loop.
		while (sprites [0].color.a > 0) {
			foreach (tk2dSprite s in sprites) {
				s.color -= new Color (0, 0, 0, Time.deltaTime * 8);
			}
			yield return null;
		}
	}

	IEnumerator _LoadLevel (string scene) {
		AppManager.MenuInputs.Reset ();
		// The fade starts at 0.2 s and the level loads at 0.6 s.
		yield return new WaitForSeconds (0.2f);

		AppManager.ScreenFader.FadeToBlack (0.3f);
		yield return new WaitForSeconds (0.4f);

		AppManager.LoadLevel (scene);
	}

	public bool IsLocked {
		get { return isLocked; }
		set {
			isLocked = value;
			// Locking also deactivates the door. While locked, Update and both trigger handlers
			// return early.
			if (value) IsActive = false;
			normalDoor.gameObject.SetActive (!value);
			lockedDoor.gameObject.SetActive (value);

			text.color = value ? new Color32(100, 100, 100, 255) : normalTextColor;
		}
	}

	public bool IsActive {
		get { return activeDoor.gameObject.activeSelf; }
		set {
			activeDoor.gameObject.SetActive (value);
			normalDoor.gameObject.SetActive ( !value );
		}
	}

	void OnDoorDeactivated(Collider2D obj) {
		if (isLocked) return;

		if (IsPlayer (obj.gameObject)) {
			IsActive = false;
		}
	}
	
	void OnDoorActivated(Collider2D obj) {
		if (isLocked || IsActive) return;
		
		if (IsPlayer (obj.gameObject)) {
			activePlayer = obj.GetComponentInParent<PlayerScript>();
			IsActive = true;
		}
	}
}
