/*
 * Flies a ship out of the level when a player touches its trigger. The collider, player inputs and
 * the GUI are switched off, and the player is turned to face right. A coroutine then launches the
 * rigidbody up and then right, asks the game manager to exit the level and saves. The exitingLevel
 * callback fires as soon as the exit starts, before the flight.
 */
using System.Collections;
using Seltemex.Libs;
using Seltemex.JumpJetRex;
using UnityEngine;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
    public class ExitShipScript : GameBehavior
    {
        public bool exitScene = true;
        
        public System.Action exitingLevel;

        private bool isTriggered;
        private PlayerScript player;

        private void OnTriggerEnter2D(Collider2D col)
        {
            if (!enabled) return;
            // Stops a second player, or repeated contact, from starting the exit again.
            if (isTriggered) return;
			if(col.gameObject.CompareTag(GameTags.Player))
			{
                player = col.gameObject.GetComponentInParent<PlayerScript>();
                ExitLevel();
			}
        }

        void ExitLevel()
        {
            isTriggered = true;
            Collider.enabled = false;
            AppManager.Players.DisableInputs = true;
            AppManager.Gui.SetActiveGui(null);

            // Makes the player face right, the direction of the last impulse.
            if (player.IsFacingRight == false)
                player.FlipX();

            AppManager.Players.Chill();

            StartCoroutine(_FlyOut());
            Dispatch(exitingLevel);
        }

        IEnumerator _FlyOut()
        {
            yield return new WaitForSeconds(0.2f);
            Rigidbody.isKinematic = false;
            Rigidbody.gravityScale = 0;
            Sounds.Play(Sounds.Fx_FireBooster);
            // With gravity at zero, an upward impulse of 50 is followed 0.35 s later by a
            // rightward one of 80. The final 2.25 s wait runs before the exit call.
            Rigidbody.AddForce(Vector2.up * 50, ForceMode2D.Impulse);
            yield return new WaitForSeconds(0.35f);
            Rigidbody.AddForce(Vector2.right * 80, ForceMode2D.Impulse);
            yield return new WaitForSeconds(2.25f);
            GameManager.api.ExitLevel(true, exitScene);

            AppManager.Save();
        }

        void Update()
        {
            // Once triggered, the body is made non-kinematic again on every frame.
            if(isTriggered)
            {
                Rigidbody.isKinematic = false;
            }
        }
		

    }
}
