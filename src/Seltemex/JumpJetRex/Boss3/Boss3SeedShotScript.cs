/*
 * Sprays seeds cloned from a template in random directions every shotDelay seconds. The clones go
 * under one container shared by all instances, created by the first instance to start.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss3
{
	public class Boss3SeedShotScript:GameBehavior
	{
		public static Transform seedContainer;
        public tk2dSpriteAnimator sourceSeed;
		
        private float nextShotTime;
        public float shotDelay=0.05f;
		
        void Start()
        {
			nextShotTime=Time.time+shotDelay;
			if(!seedContainer)
			{
				seedContainer=new GameObject().transform;
				seedContainer.name="YellowSeeds";
			}
        }

        void Update()
        {
			if(Time.time>nextShotTime)
			{
				ShootSeed();
				nextShotTime=Time.time+shotDelay;	
			}
			
			sourceSeed.gameObject.SetActive(false);
		}
        
        void ShootSeed()
        {
            // Picks an integer angle from 0 to 359 degrees; the force then varies between 0.5 and
            // 1.5.
            Vector3 direction=Quaternion.AngleAxis(Random.Range(0,360), Vector3.forward)*Vector3.right;
            tk2dSpriteAnimator seed=Clone(sourceSeed, true, seedContainer.transform);
			seed.GetComponent<Rigidbody2D>().AddForce(direction*Random.Range(0.5f,1.5f));
		}
	}
}
