/*
 * Gives each debris piece a random look when it starts: one of twelve snow debris sprites, a
 * random z rotation, and mass and drag each scaled by a factor from 0.75 to 1.5.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using System;

public class IceDebrisRandomizer : GameBehavior {
    tk2dSprite sprite;

    // Use this for initialization
    void Start() {
        sprite = GetComponentInChildren<tk2dSprite>();
	
        try {
            // Integer Range excludes 13, so index is 1 to 12; values below 10 are zero-padded,
            // e.g. 7 gives SnowDebris_07.
            int index = UnityEngine.Random.Range(1, 13);
            if (index < 10) {
                sprite.SetSprite("SnowDebris_0" + index);
            }
            else {
                sprite.SetSprite("SnowDebris_" + index);
            }
        }
        catch (Exception) {
        }

        transform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));

        Rigidbody.mass *= UnityEngine.Random.Range(0.75f, 1.5f);
        Rigidbody.drag *= UnityEngine.Random.Range(0.75f, 1.5f);
    }

    // Update is called once per frame
    void Update() {

    }
}
