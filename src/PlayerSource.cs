/*
 * Keeps one player slot's index and input source and copies them onto the PlayerScript it wraps,
 * creating that script when asked. Instantiate returns the live instance or gets a new one from
 * the player manager. RegisterInstance binds the new one and has the manager refresh its
 * instances. The index and input setters pass new values on whenever an instance exists.
 */
using UnityEngine;
using Seltemex.Sound;

using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Effects;
using Seltemex.JumpJetRex.Level;
using Seltemex.JumpJetRex.Player;
using Seltemex.JumpJetRex.Player.Models;
using Seltemex.JumpJetRex.Player.Weapons;
using Seltemex.JumpJetRex.Cooplayer;
using Seltemex.Libs;
using Seltemex.Analytics;
using Seltemex.JumpJetRex.SaveLoadPlugin;

public class PlayerSource
{
	PlayerScript instance;
	InputSource inputSource;
	int playerIndex;
	
	public PlayerSource () {
	}

	public bool IsPlayer1 { get { return PlayerIndex == 0; } }
	
	public PlayerScript Instantiate()
	{
		// Unity's bool check, so a destroyed player object counts as absent and a new one is made.
		if(instance)
			return instance;
		
		var prefab = AppManager.Players.InstantiateRex();
		return RegisterInstance(prefab);
	}
	
	internal PlayerScript RegisterInstance(PlayerScript player) {
		// Going through the property copies the input source and index onto the player.
		Instance = player;
		player.PlayerIndex = playerIndex;
		AppManager.Players.UpdateInstances();
		return instance;
	}
	
	public PlayerScript Instance {
		get { return instance; }
		set {
			instance = value;
			if(instance != null) {
				instance.inputSource = inputSource;
				instance.PlayerIndex = playerIndex;
			}
		}
	}
	
	public InputSource InputSource {
		get { return inputSource; }
		set {
			inputSource = value;
			if(instance)
				instance.inputSource = inputSource;
		}
	}
	
	public int PlayerIndex {
		get { return playerIndex; }
		set {
			playerIndex = value;
			if(instance)
				instance.PlayerIndex = playerIndex;
		}
	}
	
	public bool IsAlive {
		// Without an instance this is false, so a missing player is neither alive nor a zombie.
		get { if(instance && instance.model.IsAlive) return true; else return false; }
	}
	public bool IsZombie {
		get { if(instance && instance.model.IsZombie) return true; else return false; }
	}
	
	//Null object check
	public static implicit operator bool(PlayerSource me) 
	{
		// This compares the reference itself, so any existing source is true, with or without a
		// player instance.
		return (me != null);
	}
}
