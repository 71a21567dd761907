/*
 * Starts dropping the child icicles after player 1's first stasis ends, in shuffled, staggered
 * waves with a sound and a short camera shake, and follows the camera vertically every frame.
 */
using System.Collections;
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;

public class CameraIcicleDropperScript : GameBehavior
{
    int dropCount = 0;

    public int maxDrops = 4;



    void Start()
    {
        GameManager.player1.actions.stasisCompleted += OnPlayerStasisComplete;

        dropCount = 0;
    }


    void Update()
    {
        // Keeps its own x but sits three quarters of a camera height above the camera's y; a
        // height of 10 places it 7.5 higher.
        this.transform.position = new Vector2(Pos.x, AppManager.Camera.Pos.y + AppManager.Camera.height * 0.75f);
    }


    void OnPlayerStasisComplete(PlayerScript player)
    {
        // Unsubscribing here means only the first stasis completion starts the waves.
        player.actions.stasisCompleted -= OnPlayerStasisComplete;

        StartDrop();
    }


    void StartDrop()
    {
        StartCoroutine(_StartDrop());
    }

    IEnumerator _StartDrop()
    {
        yield return new WaitForSeconds(2f);
        
        var icicles = this.GetComponentsInChildren<FallingIcicleScript>();
        icicles.Shuffle();

        // Index 0 drops at once and each higher index 0.1s later.
        for (int i = icicles.Length; i-- > 0;) {
            icicles[i].Reset();
            icicles[i].Drop(i * 0.1f);
        }

        Sounds.Play(Sounds.Fx_YetiSlam);
        AppManager.Camera.StartShake();

        yield return new WaitForSeconds(0.35f);
        AppManager.Camera.StopShake();

        yield return new WaitForSeconds(3f);



        dropCount++;

        // Each wave takes about 5.35s; another starts only while under maxDrops and the camera
        // stays below the warp-out platform.
        if (dropCount < maxDrops) {

            if (
                AppManager.Camera.Pos.y 
                    < 
                    BonusRoomManager.instance.warpOutPlatform.position.y - 0.5f
            ) {
                StartCoroutine(_StartDrop());
            }
        }
    }


    void StopDrop()
    {
        // Also cancels any pending wave, since each wave chains the next from the coroutine.
        StopAllCoroutines();
    }
}
