/*
 * Moves this object's scale onto its child robot and resets its own scale to one. Any jetshot
 * whose KillJets-tagged collider enters the shield trigger is exploded.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.Libs;

public class RoboShieldScript : MonoBehaviour {

	public ColliderDispatcher shieldCollider;
	void Start () {
		var robo = GetComponentInChildren<RoboScript>();
		robo.transform.localScale = transform.localScale;
		transform.localScale = Vector3.one;
		shieldCollider.triggerEnter += OnShieldTriggered;
	}

	void OnShieldTriggered(Collider2D obj) {
		if (obj.CompareTag(GameTags.KillJets)) {
			var jetshot = obj.GetComponentInParent<JetshotScript>();
			jetshot.Explode(true);
		}
	}

	void Update () {
	
	}
}
