/*
 * Acts as a switch that shots can hit: Start subscribes to the Collisions trigger event, and a
 * collider tagged KillJets or FlipCollider counts as a press. A press fires the triggered callback
 * and flashes the sprites down, up, down, up over three 0.075 s waits. isBlinking blocks further
 * presses until that 0.225 s flash ends.
 */
using UnityEngine;
using System.Collections;
using Seltemex.JumpJetRex;

public class BlockButtonScript : GameBehavior
{
    public tk2dSprite UpSprite;
    public tk2dSprite DownSprite;
    public System.Action triggered;

    bool isBlinking = false;

    void Start()
    {
        Collisions.triggerEnter += OnButtonTriggered;
    }

    void OnButtonTriggered(Collider2D obj)
    {
        bool trigger = false;
        if (obj.CompareTag(GameTags.KillJets))
        {
            var jetshot = obj.GetComponentInParent<JetshotScript>();
            jetshot.Explode(true, 1f, false);
            trigger = true;
        }
        else if (obj.CompareTag(GameTags.FlipCollider))
        {
            trigger = true;
        }

        // The kill-jet shot has already exploded above, so during a flash it is still destroyed
        // but no callback fires.
        if (trigger && !isBlinking)
        {
            Dispatch(triggered);
            StopAllCoroutines();
            StartCoroutine(_Blink());
        }
    }

    IEnumerator _Blink()
    {
        isBlinking = true;
        float delay = 0.075f;
        ShowUpSprite(false);
        yield return new WaitForSeconds(delay);

        ShowUpSprite(true);
        yield return new WaitForSeconds(delay);

        ShowUpSprite(false);
        yield return new WaitForSeconds(delay);

        ShowUpSprite(true);

        isBlinking = false;
    }

    void ShowUpSprite(bool value)
    {
        UpSprite.gameObject.SetActive(value);
        DownSprite.gameObject.SetActive(!value);
    }
}
