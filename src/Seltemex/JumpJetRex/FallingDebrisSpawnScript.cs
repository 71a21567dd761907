/*
 * Keeps spawning debris at a steady rate inside this object's box collider. Each piece is a
 * randomly picked prefab, parented here, given 1.5 times its own gravity scale and put into
 * particle mode. Start spawns one piece at once, and Update spawns the next when the stored time
 * has passed.
 */
using UnityEngine;
using Seltemex.Libs;
using Seltemex.JumpJetRex;
using System.Collections.Generic;

namespace Seltemex.JumpJetRex
{
    public class FallingDebrisSpawnScript : GameBehavior
    {
        public List<DebrisCollisionScript> debrisPrefabs;
        public float debrisPerSecond = 5;

        float spawnDelay;
        float spawnTime;

        // Use this for initialization
        void Start()
        {
            Spawn();
        }

        void Update()
        {
            if (Time.time > spawnTime)
                Spawn();
        }

        void Spawn()
        {
            // The integer Random.Range leaves out its upper bound, so every index can be picked.
            // An empty list throws here.
            DebrisCollisionScript prefab = debrisPrefabs[Random.Range(0, debrisPrefabs.Count)];

            Vector2 offset = BoxCollider.offset;
            Vector3 extents = BoxCollider.bounds.extents;
            // The point lies within the collider offset plus or minus its extents on each axis. It
            // is applied as a local position, so the spawn area moves with this transform.
            Vector2 location = new Vector2(
                Random.Range(offset.x - extents.x, offset.x + extents.x),
                Random.Range(offset.y - extents.y, offset.y + extents.y)
                );

            DebrisCollisionScript debris = Instantiate(prefab, Vector2.zero, Quaternion.identity);
            debris.transform.SetParent(transform);
            debris.transform.localPosition = location;

            debris.GetComponent<Rigidbody2D>().gravityScale *= 1.5f;

            debris.ParticleMode = true;
            // With debrisPerSecond at 5, the next spawn comes 0.2 s later. Update spawns at most
            // one piece per frame.
            spawnDelay = (1f / debrisPerSecond);
            spawnTime = Time.time + spawnDelay;
        }
    }
}
