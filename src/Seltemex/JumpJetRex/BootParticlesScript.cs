/*
 * Drives the player's three boot particle emitters from its state every frame. Update first
 * switches all emitters off, then turns on only those the current state needs and picks particle
 * lifetime from a fixed table. Colors come from the palette, or semi-transparent black for a
 * zombie, and alpha then follows half the player's alpha. Nothing emits while the player's inputs
 * are disabled.
 */
using System.Collections.Generic;
using Seltemex.JumpJetRex.Player;
using UnityEngine;

namespace Seltemex.JumpJetRex {
public class BootParticlesScript : GameBehavior {

    public ParticleSystem leftBoot, rightBoot, dashBoot;
    PlayerScript player;
    ColorPalletteData colorPallette;
    List<float> normalLifetimes = new List<float> { 0.2f, 0.3f, 0.4f, 0.65f };
    public ColorPalletteData ColorPallette { get { return colorPallette; } set {
        colorPallette = value;
        player.bootParticles.leftBoot.startColor = value.light.c32;
        player.bootParticles.rightBoot.startColor = value.mid2.c32;
        player.bootParticles.dashBoot.startColor = value.mid1.c32;
    } }
	
	void Awake() {
		player = GetComponentInParent<PlayerScript>();
		EnableBoots(false);
	}

	private void EnableBoots(bool value) {
		leftBoot.enableEmission =  value;
		rightBoot.enableEmission = value;
		dashBoot.enableEmission = value;
	}
	
	// Update is called once per frame
	void Update () {
        EnableBoots(false);
        if (player.DisableInputs) {
            return;
        }
        var scale = player.transform.localScale.x;
        // Divides out the player's horizontal scale so particle size stays steady, e.g. player
        // scale 2 gives 0.5.
        dashBoot.transform.localScale = Vector2.one / scale;
        rightBoot.transform.localScale = Vector2.one / scale;
        leftBoot.transform.localScale = Vector2.one / scale;

        if (player.model.IsZombie) {
            var color = new Color(0, 0, 0, 0.5f);
            player.bootParticles.leftBoot.startColor = color;
            player.bootParticles.dashBoot.startColor = color;
            player.bootParticles.rightBoot.startColor = color;
        }
        else {
            // Reassigning the stored palette each frame restores its colors after a zombie frame
            // made them black.
            ColorPallette = colorPallette;
        }

        // Set after the colors so it replaces their alpha, e.g. player alpha 1 gives 0.5.
        Alpha = player.api.Alpha * 0.5f;
        
        // Dash and any unlisted state keep this first entry, 0.2.
        var lifetime = normalLifetimes[0];
        switch (player.model.CurrentState) {
            case PlayerStateType.Dash: 
                dashBoot.enableEmission = true;
                break;
            case PlayerStateType.Rocket:
                leftBoot.enableEmission = !player.model.isChargingJump;
                rightBoot.enableEmission = !player.model.isChargingJump;
                // Count - 2 is index 2, so rocket boots use 0.4.
                lifetime = normalLifetimes[normalLifetimes.Count - 2];
                break;
            case PlayerStateType.Normal:
                leftBoot.enableEmission = true;
                // CurrentBoost indexes the four-entry table, so it must be 0 to 3; falling halves
                // the value, e.g. boost 3 gives 0.65, then 0.325.
                lifetime = normalLifetimes[player.model.CurrentBoost];
                if (player.Rigidbody.velocity.y < 0) {
                    lifetime *= 0.5f;
                }
                rightBoot.enableEmission = true;
                break;     
        }
        leftBoot.startLifetime  = lifetime;
        rightBoot.startLifetime  =lifetime;
	}

  float Alpha { set {
      leftBoot.startColor = new Color(leftBoot.startColor.r, leftBoot.startColor.g,leftBoot.startColor.b, value);
      rightBoot.startColor = new Color(rightBoot.startColor.r, rightBoot.startColor.g,rightBoot.startColor.b, value);
      dashBoot.startColor = new Color(dashBoot.startColor.r, dashBoot.startColor.g,dashBoot.startColor.b, value);
  } }
}

} // End of namespace
