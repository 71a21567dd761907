/*
 * A pig that opens its mouth while any player is within a warning radius and chews when a player
 * carrying cookies touches it. It also detonates jetshots that hit it. Update moves between Idle
 * and Open, while only the chew animation's completion callback leaves Chewing.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;

public class PvPCookiePigScript : GameBehavior {

	enum State {
		Idle		,
		Open		,
		Chewing	,
	}

	State currentState;
	PvP_GetTheCookieManager cookieManager;
	float warningRadius;
	void Start () {
		cookieManager = FindObjectOfType<PvP_GetTheCookieManager>();
		var c = GetComponent<CircleCollider2D>();
		// The collider's radius is read once as the warning distance, and the collider is then
		// disabled.
		warningRadius = c.radius;
		c.enabled = false;
		Collisions.triggerEnter = OnPigTriggered;
	}

	void OnPigTriggered(Collider2D obj)
	{
		var p = obj.GetComponentInParent<PlayerScript>();
		if(p) {
			// The count is read before FeedPig so the floating "+N" text shows how many cookies
			// were handed over.
			var numCookies = cookieManager.NumCookies(p);
			if(numCookies > 0) {
				cookieManager.FeedPig(p);
				AppManager.Gui.Floaty("+"+numCookies, Pos+Vector3.up*0.2f, 0.1f, p.model.skin.MainColor);
				SetState(State.Chewing);
			}
		}else {
			var shot = obj.GetComponentInParent<JetshotScript>();
			if(shot) {
				shot.Explode(true);
			}
		}
	}

	void Update() {
		var found = AppManager.Players.FindClosest(Pos, warningRadius);
		// Chewing is left alone here, so a nearby player cannot interrupt the chew animation.
		if(currentState == State.Idle) {
			if(found) {
				SetState(State.Open);
			}
		}else if(currentState == State.Open) {
			if(!found) {
				SetState(State.Idle);
			}
		}
	}

	void SetState(State value) {
		currentState = value;
		// Clearing the callback first stops a chew callback from an earlier state firing later and
		// forcing Idle.
		Animation.AnimationCompleted = null;
		switch(currentState) {
			case State.Idle:
				Animation.Play("PigIdle");
				break;
			case State.Open:
				Animation.Play("PigOpenMouth");
				break;
			case State.Chewing:
				Sounds.Play(Sounds.Fx_FoodEat);
				Sounds.Play(Sounds.Fx_StartChime);
				// Resetting the frame makes the chew start from its first frame even when the pig
				// is already chewing.
				Animation.StopAndResetFrame();
				Animation.Play("PigChew");
				Animation.AnimationCompleted = (p, a) => {SetState(State.Idle);};
				break;
		}
	}


}
