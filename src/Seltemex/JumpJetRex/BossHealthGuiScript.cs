/*
 * Draws the boss's health as a tiled sprite bar whose height follows the scene's BaseBossScript.
 * Start finds the boss, hides the bar, records its authored height as full size and collapses it
 * to zero, so nothing shows until AnimateIn is called. After one second the bar refills in ten 0.1
 * s steps with a sound, and only then does Update begin mirroring health. With pinToCamera, the
 * bar is repositioned after every camera update.
 */
using globals;

namespace Seltemex.JumpJetRex
{
    using System.Collections;
    using UnityEngine;

    public class BossHealthGuiScript : GameBehavior
    {
        tk2dTiledSprite healthChunks;
        BaseBossScript boss;
        float fullHealthSize;
        float bossHealth;
        bool isAwake;
        public bool pinToCamera;

        void Start()
        {
            this.boss = FindObjectOfType<BaseBossScript>();
            this.ErrorIfNull(this.boss);
            this.healthChunks = this.GetComponentInChildren<tk2dTiledSprite>();
            this.healthChunks.GetComponent<Renderer>().enabled = false;
            this.fullHealthSize = this.healthChunks.dimensions.y;
            this.healthChunks.dimensions = new Vector2(8, 0);

            if (pinToCamera)
            {
                AppManager.Camera.updateCompleted += OnCameraUpdateComplete;
            }
        }

        void OnCameraUpdateComplete()
        {
            // Places the bar half a view-width right of the camera position, at z 100.
            transform.position = AppManager.Camera.Pos + new Vector3(AppManager.Camera.width * 0.5f, 0, 100);
        }

        public void AnimateIn()
        {
            // Calls made while the refill is still running start it over.
            if (isAwake) return;
            StopAllCoroutines();
            Sounds.Stop(Sounds.Fx_BossHealthRefill);
            StartCoroutine(_AnimateIn());
        }

        IEnumerator _AnimateIn()
        {
            yield return new WaitForSeconds(1);
            healthChunks.GetComponent<Renderer>().enabled = true;
            Sounds.Play(Sounds.Fx_BossHealthRefill, 1f, 0f, 1f);
            for (int i = 1; i <= 10; i++)
            {
                // Step i sets the height to i tenths of full, so the bar is full after ten steps,
                // about one second.
                this.healthChunks.dimensions = new Vector2(8, (this.fullHealthSize / 10) * i);
                yield return new WaitForSeconds(0.1f);
            }
            isAwake = true;
            Sounds.Stop(Sounds.Fx_BossHealthRefill);
        }

        void Update()
        {
            if (isAwake)
            {
                this.bossHealth = Mathf.Max(0, this.boss.health);
                // Health is clamped at zero and scaled by 0.1, so health 10 fills the bar and
                // health 5 fills half of it.
                this.healthChunks.dimensions = new Vector2(8, this.fullHealthSize * this.bossHealth * 0.1f);
            }
        }
    }
}
