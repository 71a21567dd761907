/*
 * Holds up to four seed transforms that spawn together and launches them outward. Start creates a
 * shared scene-level container once and gathers the assigned seeds. When isPurpleSeed is set, it
 * also switches their animation to the purple variant. ShootSeeds reparents the seeds under that
 * container and gives each a velocity along its own facing.
 */
using System.Collections.Generic;
using Seltemex.JumpJetRex;
using UnityEngine;

public class FlowerSpitterSeedScript : MonoBehaviour {
    /// <summary>
    /// Static, so every instance reparents its launched seeds under the same root object.
    /// </summary>
    public static GameObject seedContainer;

    public Transform seed1;
    public Transform seed2;
    public Transform seed3;
    public Transform seed4;

    public bool isPurpleSeed;

    private float shotDelay = 2f;
    private float shotSpeed = 1f;

    private List<Transform> seeds;

    // Use this for initialization
    private void Start () {
        if (!seedContainer)
        {
            seedContainer = new GameObject("SpitterSeeds");
        }
        seeds = new List<Transform>();
        if (seed1)
        {
            seeds.Add(seed1);
        }
        if (seed2)
        {
            seeds.Add(seed2);
        }
        if (seed3)
        {
            seeds.Add(seed3);
        }
        if (seed4)
        {
            seeds.Add(seed4);
        }
        // FlowerSpitterScript sets isPurpleSeed right after Instantiate, which is before this
        // Start runs.
        if (!isPurpleSeed)
        {
            return;
        }
        foreach (Transform seed in seeds)
        {
            tk2dSpriteAnimator animator = seed.GetComponentInChildren<tk2dSpriteAnimator>();
            animator.Play("FlowerSpitterSeedPurple");
        }
    }

    public void ShootSeeds() {
        foreach (Transform seed in seeds)
		{
			if (seed == null || seed.transform == null)
			{
				continue;
			}
			// Detaching the seeds first lets them outlive the holder object, which
			// FlowerSpitterScript destroys shortly after.
			seed.transform.parent = seedContainer.transform;
		}
		foreach (Transform seed in seeds)
		{
			if (seed == null)
			{
				continue;
			}
			// Adding 90 degrees makes a z rotation of 0 shoot straight up: cos 90° = 0 and sin 90°
			// = 1, giving a velocity of (0, shotSpeed).
			float rad = (seed.eulerAngles.z + 90f) * Mathf.Deg2Rad;
			seed.GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * shotSpeed;
		}
    }
}
