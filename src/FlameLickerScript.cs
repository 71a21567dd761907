/*
 * Cycles a set of flame objects on and off, with a four-step warning light before each burst.
 * Start collects the assigned flames that are active in the scene and starts the firing coroutine.
 * Each cycle hides the flames and waits startDelay on the first cycle only. It then steps the
 * warning light through frames 0 to 3 over cooldown seconds and shows the flames for onDuration
 * with the light hidden. Finally it restarts itself.
 */
using System.Collections;
using System.Collections.Generic;
using Seltemex.JumpJetRex;
using UnityEngine;

public class FlameLickerScript : MonoBehaviour {

    [Range(0f, 10f)]
    public float startDelay;

    [Range(0.5f, 6f)]
    public float cooldown;

    [Range(0.5f, 5f)]
    public float onDuration;

    public tk2dSpriteAnimator warningLight;
    public Transform upFlame;
    public Transform downFlame;
    public Transform leftFlame;
    public Transform rightFlame;

    private List<Transform> activeFlames;
    private int numFires;

    // Use this for initialization
    private void Start () {
        activeFlames = new List<Transform>();
        // Null slots and flames already inactive in the scene are left out, so they never fire.
        List<Transform> flames = new List<Transform>{ upFlame, downFlame, leftFlame, rightFlame };
		flames.ForEach(delegate(Transform f)
		{
			if (f && f.gameObject.activeSelf)
			{
				activeFlames.Add(f);
			}
		});
		StartCoroutine(_FireFlames());
	}
	
	private IEnumerator _FireFlames()
	{
		activeFlames.ForEach(delegate(Transform f)
		{
			f.gameObject.SetActive(value: false);
		});
		// numFires is zero only during the first cycle, so startDelay applies once.
		if (startDelay > 0f && numFires == 0)
		{
			warningLight.gameObject.SetActive(value: false);
			yield return new WaitForSeconds(startDelay);
			warningLight.gameObject.SetActive(value: true);
		}
		numFires++;
		// Four equal waits make up the whole cooldown; for example, a cooldown of 2 gives 0.5
		// seconds per light frame.
		float cooldownFraction = cooldown * 0.25f;
		warningLight.SetFrame(0);
		yield return new WaitForSeconds(cooldownFraction);
		warningLight.SetFrame(1);
		yield return new WaitForSeconds(cooldownFraction);
		warningLight.SetFrame(2);
		yield return new WaitForSeconds(cooldownFraction);
		warningLight.SetFrame(3);
		yield return new WaitForSeconds(cooldownFraction);
		activeFlames.ForEach(delegate(Transform f)
		{
			f.gameObject.SetActive(value: true);
		});
		warningLight.gameObject.SetActive(value: false);
		yield return new WaitForSeconds(onDuration);
		warningLight.gameObject.SetActive(value: true);
		// Each cycle starts a fresh coroutine instead of looping, so the cycle repeats for as long
		// as this component's coroutines keep running.
		StartCoroutine(_FireFlames());
	}

	private void Update()
	{
	}
}
