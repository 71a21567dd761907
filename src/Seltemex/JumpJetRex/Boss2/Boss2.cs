/*
 * Runs the second boss: a MonoBehaviour that owns a finite state machine of seven states, each
 * with the boss as its entity, and that turns collider hits into damage. Start wires the face and
 * body trigger callbacks, subscribes to every player's killed event and enters Idle; Update then
 * ticks the machine each frame. Damage goes through Hit, which ignores hits while the sprite
 * flasher is flashing, and Die moves to Dead and dispatches died. currentState records the last
 * state requested through ChangeState.
 */
using Seltemex.Libs;
using Seltemex.Sound;
using Seltemex.JumpJetRex.Player;
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss2
{
    public class Boss2 : BaseBossScript
    {
        public ColliderDispatcher bodyCollider;
        public ColliderDispatcher faceCollider;
        public ColliderDispatcher handCollider;
        public ColliderDispatcher corpseCollider;
        public ColliderDispatcher slamCollider;
        public Boss2IceCrushersScript crushers;
        public Boss2FallingIcicles icicles;
        public Boss2IceBlockVolley rocks;
        internal SpriteFlasher flasher;
        internal State currentState;
        public float slamPower = 1;


        public enum State
        {
            Idle,
            Normal,
            Smash,
            Trap,
            Roar,
            Dead,
            FaceHit
        }

        public enum Anims
        {
            Boss2Dead,
            Boss2HandHurt,
            Boss2IceHurt,
            Boss2Idle,
            Boss2PreRoar,
            Boss2Roar,
            Boss2Slam,
            Boss2SlamIdle,
            Boss2Trap,
            Boss2PreDead
        };

        /// <summary>
        /// Created in Start. Each state instance below is registered once and keeps its fields for
        /// the whole fight.
        /// </summary>
        FiniteStateMachine<Boss2, State> states;

        // States Properties
        NormalState normalState = new NormalState();
        RoarState roarState = new RoarState();
        DeadState deadState = new DeadState();
        SmashState smashState = new SmashState();
        TrapState trapState = new TrapState();
        IdleState idleState = new IdleState();
        FaceHitState faceHitState = new FaceHitState();
        // States Properties



        void Start()
        {         
            animator = GetComponentInChildren<tk2dSpriteAnimator>();
            this.ErrorIfNull(animator);
            flasher = GetComponentInChildren<SpriteFlasher>();
            this.ErrorIfNull(flasher);

            // Only players present at Start are subscribed.
            foreach(var player in AppManager.Players.instances)
            {
                player.actions.killed += OnPlayerDied;

            }
            faceCollider.triggerEnter = OnFaceHit;
            bodyCollider.triggerEnter = OnBodyHit;

            // States
            states = new FiniteStateMachine<Boss2, State>(this);
            states.Register(normalState);
            states.Register(roarState);
            states.Register(deadState);
            states.Register(smashState);
            states.Register(trapState);
            states.Register(idleState);
            states.Register(faceHitState);
            ChangeState(State.Idle);
        }

        void OnPlayerDied(PlayerScript player, GameObject killer)
        {
            // The boss idles only when no player is left alive; a single death while others live
            // changes nothing.
            if ( AppManager.Players.AllDead)
            {
                ChangeState(State.Idle);
            }
        }

        public override void WakeUp()
        {
            // Tells the next Normal entry to wait 1 second instead of 2.5 before the first attack.
            normalState.quickAttack = true;
            ChangeState(State.Normal);
        }

        void OnFaceHit(Collider2D obj)
        {
            // Jet shots deal 0.25 and flip colliders 0.2, each with 2 flashes. Ice rocks hurt only
            // once they have been reflected.
            if( obj.CompareTag(GameTags.KillJets))
            {
                var shot = obj.GetComponentInParent<JetshotScript>();
                shot.Explode(true);
                Hit(0.25f, 2);
            }
            else if (obj.CompareTag(GameTags.FlipCollider))
            {
                Hit(0.2f, 2);
            }
            else if( obj.CompareTag(GameTags.IceRock))
            {
                var iceBlock = obj.gameObject.GetComponentInParent<IceBlockScript>();
                if( iceBlock.isReflected)
                {
                    // FaceHit is entered before the damage, so a killing 3.5 hit still ends in
                    // Dead because Die switches state afterwards. The block explodes and FaceHit
                    // plays even if the flasher makes Hit ignore the damage.
                    ChangeState(State.FaceHit);
                    Hit(3.5f, 3);
                    iceBlock.Explode();
                }
            }
        }

        void OnBodyHit(Collider2D obj)
        {
            // A reflected ice rock that hits the body deals 0.5, against 3.5 on the face.
            if( obj.CompareTag(GameTags.IceRock))
            {
                var iceBlock = obj.gameObject.GetComponentInParent<IceBlockScript>();
                if (iceBlock.isReflected)
                {
                    Hit(0.5f, 2);
                    iceBlock.Explode();
                }
            }
        }
        override public void SlowMoKill_Start()
        {
            Sounds.Play(Sounds.Fx_YetiDie);
        }
        override public void SlowMoKill_End()
        {
            deadState.ShowCorpse();
            icicles.gameObject.SetActive(false);
        }
        override public void Die()
        {
            AppAnalytics.KillBoss(1);
            Achievements.Submit(Achievements.Type.boss1);
            ChangeState(State.Dead);
            Dispatch(died);
        }
        internal void Hit(float damage, int flashCount = 3)
        {
            // The flash doubles as a window of invulnerability. For example, with health 5 a face
            // rock leaves 1.5, and a second rock landing while the flash runs deals nothing.
            if (flasher.IsFlashing)
                return;

            health -= damage;
            flasher.Flash(flashCount);
            if (health <= 0)
            {
                Die();
            }
        }

        void Update()
        {
            // State machine
            states.Update();
         
            
            // Editor-only debug keys 1 to 5 force Normal, Roar, Smash, Trap or death.
            if (Application.isEditor)
            {
                if (Input.GetKeyDown(KeyCode.Alpha1))
                {
                    ChangeState(State.Normal);
                }
                if (Input.GetKeyDown(KeyCode.Alpha2))
                {
                    ChangeState(State.Roar);
                }
                if (Input.GetKeyDown(KeyCode.Alpha3))
                {
                    ChangeState(State.Smash);
                }
                if (Input.GetKeyDown(KeyCode.Alpha4))
                {
                    ChangeState(State.Trap);
                }
                if( Input.GetKeyDown(KeyCode.Alpha5))
                {
                    Die();
                }
            }
        }
        

        internal void ChangeState(State newState)
        {
            states.ChangeState(newState);
            // Assigned after the call, so any Enter code that runs inside states.ChangeState still
            // sees the old value.
            currentState = newState;
        }

        internal void EnableColliders(bool value)
        {
            // The face collider is not toggled here and is left as it is.
            bodyCollider.gameObject.SetActive(value);
            handCollider.gameObject.SetActive(value);
            corpseCollider.gameObject.SetActive(value);
            slamCollider.gameObject.SetActive(value);
        }
    }
}
