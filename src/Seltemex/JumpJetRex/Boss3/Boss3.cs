/*
 * Drives the third boss through a state machine of attack, move, stun and death states. It also
 * holds the hit handlers for the body and copter triggers, the health bookkeeping, and helpers the
 * states call to spawn razor leaves, spike bursts and spores, pick waypoints and swap between the
 * flying and ground bodies. Start wires everything and enters Idle. WakeUp rises briefly, fires
 * razor leaves and starts moving, and only then do hits count. Damage that empties health outside
 * Stunned forces a stun instead of death, so the killing blow must land while stunned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Seltemex.Libs;
using Seltemex.JumpJetRex.Player;
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss3
{
	public class Boss3:BaseBossScript
	{
		public enum State
		{
			Idle=0,
			WaitAndAttack,
			Dead,
			MoveToPosition,
			SpikeBurst,
			Stunned,
			SeedShot,
            RazorLeaf,		}


        public enum Anims
        {
            Boss3Falling = 0,
            Boss3GroundHit,
            Boss3GroundIdle,
            Boss3GroundRecover,
            Boss3GroundSmash,
            Boss3Idle,
            Boss3Move,
            Boss3RazorLeaf,
            Boss3SpikeBurst,
            Boss3SpitAttack
        }

		public Transform moveCollider;
		public Transform moveCopter;
		public Transform idleCollider;
		public Transform idleCopter;
		public Transform spikeBurst;
		public Transform seedShooter;
		public Transform razorLeafsSource;
		public Transform sporeChaser;
        public Transform groundChecker;
        public Transform groundBody;
        public Transform normalBody;

        [HideInInspector]
		internal SpriteFlasher flasher;

		public List<Transform> waypoints;
		
        [HideInInspector]
		internal PlayerScript player;

        //State Vars
        [HideInInspector]
        internal State currentState;
        [HideInInspector]
        internal tk2dSpriteAnimator groundAnimator;
        [HideInInspector]
        internal Rigidbody2D[] rigidbodies;
		[HideInInspector]
		internal Vector3 startPosition;
		[HideInInspector]
		internal Transform currentWaypoint;
		[HideInInspector]
		internal Transform previousWaypoint;
		/// <summary>
		/// activeRazors is a separate root object that Update moves to the boss each frame, so
		/// spawned razor leaves follow the boss without being its children.
		/// </summary>
		[HideInInspector]
		internal Transform activeRazors;

        public ColliderDispatcher bodyCollider;
        public ColliderDispatcher copterCollider;
        public ColliderDispatcher copterRazorCollider;
        public ColliderDispatcher weakSpotCollider;

        public float propLeafHitDamage;
        public float bodyShotDamage=0.1f;
        public float bodLeafHitDamage=1;
        public float weakSpotDamage=0.5f;
        public float stunDuration=2f;
        public float spitDuration=2f;
        public float moveSpeed=1f;

        /// <summary>
        /// sporeCount holds the spores still alive. SpawnSpore raises it and each spore's killed
        /// event lowers it.
        /// </summary>
        [HideInInspector]
        internal int sporeCount;

		FiniteStateMachine<Boss3, Boss3.State> states;
		/// <summary>
		/// isAwake stays false until the wake-up sequence finishes, and the body and copter hit
		/// handlers ignore everything before that.
		/// </summary>
		bool isAwake;
        private WaitAndAttackState waitAndAttackState = new WaitAndAttackState();
        private SpikeBurstState spikeBurstState = new SpikeBurstState();
        private SeedShotState seedShotState = new SeedShotState();
        private RazorLeafState razorLeafState = new RazorLeafState();
        private StunnedState stunnedState = new StunnedState();
        private DeadState deadState = new DeadState();
        private IdleState idleState = new IdleState();
        private MoveToPositionState moveToPositionState = new MoveToPositionState();

        void Start()
        {
            isAwake = false;
            
            animator = normalBody.GetComponentInChildren<tk2dSpriteAnimator>();
            (animator.Sprite as tk2dSprite).disableSharedMaterials=true;
            this.ErrorIfNull(animator);
            // The ground body is switched on just long enough to find its animator, because
            // GetComponentInChildren skips inactive objects by default, then hidden again.
            groundBody.gameObject.SetActive(true);
            groundAnimator = groundBody.GetComponentInChildren<tk2dSpriteAnimator>();
            groundBody.gameObject.SetActive(false);
            flasher = GetComponentInChildren<SpriteFlasher>();
            this.ErrorIfNull(flasher);
            activeRazors = new GameObject("ActiveRazorLeafs").transform;
            startPosition=transform.position;
            player = GameManager.player1;

            bodyCollider.triggerEnter += OnBodyHit;
            copterCollider.triggerEnter += OnCopterHit;
            copterRazorCollider.triggerEnter += OnCopterRazorHit;
            rigidbodies = GetComponentsInChildren<Rigidbody2D>();
			
			EnableMovCollider(false);
			
			states=new FiniteStateMachine<Boss3, State>(this);
            states.Register(waitAndAttackState);
            states.Register(spikeBurstState);
            states.Register(seedShotState);
            states.Register(razorLeafState);
            states.Register(deadState);
            states.Register(idleState);
            states.Register(moveToPositionState);
			states.Register(stunnedState);
            ChangeState(State.Idle);
			GameManager.LevelData.bgMusic=Sounds.Music_BossFight2;
		}


        void Update()
        {
			states.Update();
				
			activeRazors.transform.position=Pos;
			
			// In the editor, keys 1 to 6 force Stunned, SpikeBurst, SeedShot, RazorLeaf,
			// MoveToPosition or death for testing.
			if(Application.isEditor)
			{
			 //TESTING STATES
			 if(Input.GetKeyDown(KeyCode.Alpha1))
			 {		 		
			 	ChangeState(State.Stunned);
			 }
			 
			 if(Input.GetKeyDown(KeyCode.Alpha2))
			 {
			 	ChangeState(State.SpikeBurst);
			 }
			 
			 if(Input.GetKeyDown(KeyCode.Alpha3))
			 {
			 	ChangeState(State.SeedShot);
			 }
			 
			 if(Input.GetKeyDown(KeyCode.Alpha4))
			 {
			 	ChangeState(State.RazorLeaf);
			 }
			 
			 if(Input.GetKeyDown(KeyCode.Alpha5))
			 {
			 	ChangeState(State.MoveToPosition);
			 }
			 
			 if(Input.GetKeyDown(KeyCode.Alpha6))
			 {
			 	Die();
			 }
			}
        }

        /// <summary>
        /// Only a reflected razor leaf matters here: it explodes and stuns the boss.
        /// </summary>
        void OnCopterRazorHit(Collider2D obj)
        {
            RazorLeafScript razor = obj.GetComponentInParent<RazorLeafScript>();
            if (razor && razor.isReflected)
            {
                razor.Explode();
                ChangeState(State.Stunned);
            }
        }

        void OnCopterHit(Collider2D obj)
        {
            if (!isAwake || !IsAlive)
            {
                return;
            }

            if (obj.gameObject.CompareTag(GameTags.KillJets))
            {
                obj.gameObject.GetComponentInParent<JetshotScript>().Explode(true, 1f, false);
                // A jet shot on the copter does a quarter of body damage, which is 0.025 with the
                // default 0.1.
                Hit(bodyShotDamage*0.25f, 3);
            }

            // This check still runs after a jet hit, so a reflected spore touching the copter
            // stuns the boss.
            SporeChaserScript spore = obj.GetComponentInParent<SporeChaserScript>();
            if (spore && spore.IsReflected)
            {
                spore.Die();
                ChangeState(State.Stunned);
            }
        }

        void OnBodyHit(Collider2D obj)
        {
            if (!isAwake || !IsAlive)
            {
                return;
            }
            // Damage by source with the default bodyShotDamage of 0.1: a jet shot or flip does
            // 0.1, a stunned spore 0.5 and a reflected razor leaf 1. Anything else does nothing.
            if (obj.gameObject.CompareTag(GameTags.KillJets))
            {
                obj.gameObject.GetComponentInParent<JetshotScript>().Explode(true, 1f, false);
                Hit(bodyShotDamage, 2);
            }
            else if (obj.gameObject.CompareTag(GameTags.FlipCollider))
            {
                Hit(bodyShotDamage, 1);
            }
            else
            {
                SporeChaserScript spore = obj.GetComponentInParent<SporeChaserScript>();
                if (spore && spore.IsStunned)
                {
                    spore.Die();
                    Hit(bodyShotDamage*5, 3);
                    return;
                }
                RazorLeafScript razor = obj.GetComponentInParent<RazorLeafScript>();
                if (razor && razor.isReflected)
                {
                    razor.Explode();
                    Hit(bodyShotDamage*10f,4);
                    return;
                }
            }
        }

        internal void ChangeState(State newState)
        {
            // currentState is written after the machine switches, so while the new state's Enter
            // runs, currentState and IsAlive still report the old state.
            states.ChangeState(newState);
            currentState = newState;
        }


        public override void WakeUp()
        {
            StartCoroutine(_WakeUp());
        }

        IEnumerator _WakeUp()
        {
            // The boss rises for half a second at 1.5 units per second, about 0.75 units, then
            // fires razor leaves and starts moving one second later.
            ChangeState(State.Idle);
            float t=0;
            while(t<0.5f)
            {
                t+=Time.deltaTime;
                transform.position+=new Vector3(0, Time.deltaTime*1.5f, 0);
                yield return null;
            }

            ChangeState(State.RazorLeaf);
            yield return new WaitForSeconds(1f);
            ChangeState(State.MoveToPosition);
            // Only from here on do the body and copter handlers accept hits.
            isAwake=true;
        }

        internal void Hit(float damage, int flashCount=3)
        {
            health -= damage;
            // The flash goes to whichever body is showing: the ground body if it is active,
            // otherwise the normal body.
            flasher.parent=normalBody.gameObject;
            if(groundBody.gameObject.activeSelf)
            {
                flasher.parent=groundBody.gameObject;
            }
            flasher.Flash(flashCount, 0.08f);
            // For example, at 0.05 health a 0.1 jet hit outside the stun leaves -0.05. Health is
            // then reset to 0.0001 and the boss is stunned, and the next hit during the stun
            // kills.
            if (health <= 0)
            {
                if (currentState == State.Stunned)
                {
                    Die();
                }
                else
                {
                    health = 0.0001f;
                    ChangeState(State.Stunned);
                }
            }
        }

        

        public override void Die()
        {
            // Repeated calls after death return early, so analytics, the achievement and the died
            // event fire once.
            if (currentState == State.Dead) return;
            AppAnalytics.KillBoss(3);
            Achievements.Submit(Achievements.Type.boss3);
            ChangeState(State.Dead);
            Dispatch(died);
        }

        internal Transform ChooseNextWaypoint()
        {
            // With a current waypoint, random draws repeat until one is active and differs from
            // both current and previous. At least one such waypoint must exist, or the loop never
            // ends.
            if(currentWaypoint)
            {
                Transform nextWaypoint = currentWaypoint;
                while(nextWaypoint==currentWaypoint || 
					nextWaypoint==previousWaypoint ||
				    !nextWaypoint.gameObject.activeSelf)
				{
                    nextWaypoint = waypoints[UnityEngine.Random.Range(0, waypoints.Count)];
				}
                return nextWaypoint;
            }
			
            //No current waypoint. Choose the farthest one in distance from the boss.
            float distance = 0f;
			float maxDistance = 0f;
			Transform newWaypoint=null;
			// The backward scan skips the previous waypoint and inactive ones. If none remain, the
			// result is null, and MoveToPositionState.Update then returns early.
			var i=waypoints.Count;
            while(i-->0)
            {
                if(waypoints[i]==previousWaypoint)
				{
					continue;
				}
				
				if(!waypoints[i].gameObject.activeSelf)
				{
					continue;
				}
				
                distance=Vector2.Distance(transform.position, waypoints[i].position);
                if(distance > maxDistance)
                {
                    newWaypoint = waypoints[i];
                    maxDistance = distance;
                }
            }
            return newWaypoint;
        }

        internal void SpawnRazorLeafs()
        {
            Transform leafs = Instantiate(razorLeafsSource, transform.position, Quaternion.identity);
            leafs.gameObject.SetActive(true);
            // Parenting each spawn to the container lets EnableGroundBody destroy all live leaves
            // at once.
            leafs.transform.parent = activeRazors;
        }

        internal void SpawnSpikeBurst()
        {
            Transform spikes = Instantiate(spikeBurst, transform.position, Quaternion.identity);
            spikes.gameObject.SetActive(true);
        }

        internal void SpawnSpore()
        {
            // The spore spawns at the template's own position, not at the boss.
            Transform spore = Instantiate(sporeChaser, sporeChaser.transform.position, Quaternion.identity);
            spore.gameObject.SetActive(true);
            var sporeScript=spore.GetComponentInChildren<SporeChaserScript>();
            sporeScript.Chase(player);
            sporeCount++;
            // The killed handler undoes this increment when the spore dies.
            sporeScript.killed+=()=>{sporeCount--;};
        }

        internal void EnableGroundBody(bool value)
        {
            groundBody.gameObject.SetActive(value);
            normalBody.gameObject.SetActive(!value);
            // animator is pointed at the body now shown, so later PlayAnimation calls drive that
            // sprite.
            animator = value?groundBody.GetComponentInChildren<tk2dSpriteAnimator>():normalBody.GetComponentInChildren<tk2dSpriteAnimator>();
            copterCollider.gameObject.SetActive(!value);

            // GetComponentsInChildren includes the container itself, so it is skipped and only the
            // leaves are destroyed.
            Transform[] leafs = activeRazors.GetComponentsInChildren<Transform>();

            foreach(Transform leaf in leafs)
            {
                if (leaf == activeRazors) continue;
                Destroy(leaf.gameObject);
            }
        }

        public bool IsAlive { get { return currentState != State.Dead; } }

        /// <summary>
        /// Shows the moving collider and copter and hides the idle pair, or does the reverse when
        /// value is false.
        /// </summary>
        internal void EnableMovCollider(bool value=true)
		{
			moveCollider.gameObject.SetActive(value);
			moveCopter.gameObject.SetActive(value);
			
			idleCollider.gameObject.SetActive(!value);
			idleCopter.gameObject.SetActive(!value);
		}

        public override void SlowMoKill_Start()
        {
            Sounds.Play(Sounds.Fx_YetiDie);
        }

        public override void SlowMoKill_End()
        {
            // The corpse appears only when the slow-motion kill ends, through the dead state
            // instance registered in Start.
            deadState.ShowCorpse();

        }

        public void CameraShake()
        {
            // The half-second shake runs on the boss, so it outlives the state that asked for it.
            StartCoroutine(_CameraShake());
        }

        IEnumerator _CameraShake()
        {
            AppManager.Camera.StartShake();
            yield return new WaitForSeconds(0.5f);
            AppManager.Camera.StopShake();
        }

    }
}
