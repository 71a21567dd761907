/*
 * A collectible pile of cookies that shows its count on a label and notifies listeners when a
 * living player touches it, then removes itself.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using TMPro;
using Seltemex.JumpJetRex.Player;
using System.Collections.Generic;

public class PvPCookieDropScript : GameBehavior {

	public System.Action<PvPCookieDropScript, PlayerScript> collected;
	public TextMeshPro label;

	int numCookies;
	/// <summary>
	/// The setter skips equal values so the label is only rewritten on a real change.
	/// </summary>
	public int NumCookies {
		get {return numCookies;}
		set {
			if(numCookies == value)
				return;
			numCookies = value;
			label.text = value + string.Empty;
		}
	}

	List<CookieCoinScript> cookies;
	/// <summary>
	/// Assigning a list of three cookies sets NumCookies to 3, so the label reads "3".
	/// </summary>
	public List<CookieCoinScript> Cookies {
		get {return cookies;}
		set {
			cookies = value;
			NumCookies = cookies.Count;
		}
	}
	
	void Start () {
		Collisions.triggerEnter += OnPlayerTrigger;
	}

	void OnPlayerTrigger(Collider2D obj)
	{
		var p = obj.GetComponentInParent<PlayerScript>();
		if(p && p.model.IsAlive) {
			Sounds.Play(Sounds.Fx_FoodBite, 1, 0, 0.8f);
			// Listeners are notified before Destroy, so they still see this drop and its Cookies
			// list.
			Dispatch(collected, this, p);
			Destroy(gameObject);
		}
	}
}
