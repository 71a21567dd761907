/*
 * A jukebox pickup. When a player collider touches it, a parent jetshot explodes, the sprite
 * flashes, and a random track plays and is saved.
 */
using UnityEngine;
using Seltemex.Libs;
using Seltemex.JumpJetRex;

public class JukeboxCollectibleScript : GameBehavior {

	SpriteFlasher flasher;

	// Use this for initialization
	void Start () {
		Collisions.triggerEnter = OnJukeTriggered;
		flasher = GetComponent<SpriteFlasher>();
	}

	void OnJukeTriggered(Collider2D obj) {
		if(obj.CompareTag(GameTags.ButtCollider) || obj.CompareTag(GameTags.HeadCollider) || obj.CompareTag(GameTags.RocketCollider) || obj.CompareTag(GameTags.FlipCollider) || obj.CompareTag(GameTags.KillJets)) {
			JetshotScript jetshot = obj.GetComponentInParent<JetshotScript>();
			if(jetshot) jetshot.Explode(true, 1, false);

			flasher.Flash(3, 0.05f);
			// The integer Random.Range excludes its upper bound and starts at 1 here, so track 0
			// is never picked.
			int trackIndex = UnityEngine.Random.Range(1, Sounds.musicTracks.Length);
			Sounds.PlayMusic(Sounds.musicTracks[trackIndex]);
			AppManager.CurrentSave.JukeboxTrack = trackIndex;
			AppManager.Save();
		}
	}
}
