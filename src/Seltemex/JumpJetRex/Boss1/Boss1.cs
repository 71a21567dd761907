/*
 * Drives the first boss through a finite state machine whose states are registered in Start and
 * updated each frame, with the boss script as the shared entity every state reads and moves. Start
 * records the two x limits (the left wall's position and the boss's own start), wires four trigger
 * dispatchers to hit handlers, and begins asleep. Waking leads to an electrified idle that tracks
 * the nearest player vertically and after 3 seconds switches to a laser or dash. Hits on the top
 * collider send the boss into a pinball state, while electric and blade triggers damage players.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Seltemex.JumpJetRex;
using Seltemex.Libs;
using Seltemex.JumpJetRex.Player;
using System;


namespace Seltemex.JumpJetRex.Boss1
{
    /// <summary>
    /// Clip names passed to PlayAnimation; they must match clips in the boss's tk2d animation
    /// library.
    /// </summary>
    class Boss1Animations
    {
        public static string Laser = "Boss1Laser";
        public static string LaserBeam = "Boss1LaserBeam";
        public static string LaserOut = "Boss1LaserOut";
        public static string Dash = "Boss1Dash";
        public static string Dead = "Boss1Dead";

        public static string PreDash = "Boss1PreDash";
        public static string PostDash = "Boss1PostDash";
        public static string Hit = "Boss1Hit";
        public static string PinballHit = "Boss1PinballHit";
        public static string Recover = "Boss1Recover";
        public static string ElectricIdle = "Boss1ElectricIdle";
    }

    public class Boss1Script : BaseBossScript
    {
        public enum States
        {
            Sleeping,
            Idle,
            ElectricIdle,
            ElectricRetreat,
            Dash,
            Laser,
            Pinball,
            Dead
        }

        public ColliderDispatcher electricCollider;
        public ColliderDispatcher bladeCollider;
        public ColliderDispatcher topCollider;
        public ColliderDispatcher bodyCollider;

        public Transform leftWall;
        public Transform laserShot;

        public GameObject deadPieces;
        FiniteStateMachine<Boss1Script, States> states;

        /// <summary>
        /// Fixed in Start: RightPt is the spawn position and LeftPt the left wall's position.
        /// </summary>
        public Vector3 RightPt { get; private set; }
        public Vector3 LeftPt { get; private set; }

        public float speed = 1f;

        public tk2dSprite sprite
        {
            get;
            private set;
        }

        /// <summary>
        /// One instance per state is reused for every entry, so fields set in Enter persist between
        /// visits.
        /// </summary>
        ElectricIdleState electricIdleState = new ElectricIdleState();
        ElectricRetreatState electricRetreatState = new ElectricRetreatState();
        DashState dashState = new DashState();
        SleepState sleepState = new SleepState();
        LaserState laserState = new LaserState();
        DeadState deadState = new DeadState();
        PinballState pinballState = new PinballState();

        void Start()
        {
            IsFacingRight = false;
            animator = GetComponentInChildren<tk2dSpriteAnimator>();
            this.ErrorIfNull(animator);

            this.sprite = GetComponentInChildren<tk2dSprite>();
            this.ErrorIfNull(sprite);

            states = new FiniteStateMachine<Boss1Script, States>(this);
            states.Register(electricIdleState);
            states.Register(electricRetreatState);
            states.Register(dashState);
            states.Register(sleepState);
            states.Register(laserState);
            states.Register(deadState);
            states.Register(pinballState);

            LeftPt = leftWall.position;
            RightPt = transform.position;
            // The wall's position is copied first, so hiding it does not affect LeftPt.
            leftWall.gameObject.SetActive(false);

            // The blade starts off; both enter and stay events hit, so a player standing in a live
            // trigger is struck again whenever CanBeHit allows.
            bladeCollider.enabled = false;
            bladeCollider.triggerEnter += OnBladeCollision;
            bladeCollider.triggerStay += OnBladeCollision;

            electricCollider.triggerEnter += OnElectricCollision;
            electricCollider.triggerStay += OnElectricCollision;

            topCollider.triggerEnter += OnTopCollider;
            bodyCollider.triggerEnter += OnBodyCollider;

            deadPieces.SetActive(false);
            // The main collider stays off here; DisableEngines(true) is the call shown that turns
            // it on.
            Collider.enabled = false;
            ChangeState(States.Sleeping);
        }

        public void Explode()
        {
            StartCoroutine(_Explode());
        }

        /// <summary>
        /// Pushes each debris body away from the boss centre for five frames with force 10, 8, 6, 4
        /// and 2, scaled by frame time.
        /// </summary>
        IEnumerator _Explode()
        {
            PlayAnimation(Boss1Animations.Dead);
            deadPieces.SetActive(true);
            var pieces = deadPieces.GetComponentsInChildren<Rigidbody2D>();
            var force = 10f;
            while (force > 0)
            {
                foreach (var piece in pieces)
                {
                    var dir = (piece.transform.position - transform.position).normalized;
                    piece.AddForceAtPosition(dir * Time.deltaTime * force, transform.position);
                }
                force -= 2;
                yield return new WaitForEndOfFrame();
            }
        }

        public void PlayAnimation(string animation, Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> callback = null)
        {
            this.animator.Play(animation);
            // Assigning replaces any earlier completion callback, and the null default clears it.
            this.animator.AnimationCompleted = callback;
        }

        public void ChangeState(States state, bool force = false)
        {
            // A request for the current state, or any change while the current state is locked, is
            // ignored unless force is set; with no current state the change is passed on.
            if (states.CurrentState != null)
            {
                if (states.CurrentState.Id == state && !force)
                    return;

                if (states.CurrentState.isLocked && !force)
                    return;
            }

            states.ChangeState(state);
        }

        public override void WakeUp()
        {
            // Only a sleeping boss can be woken; otherwise the call does nothing.
            if (states.CurrentState == sleepState)
            {
                sleepState.WakeUp();
            }
        }

        /// <summary>
        /// Unlocks the achievement and enters Dead before notifying died listeners.
        /// </summary>
        public override void Die()
        {
            AppAnalytics.KillBoss(2);
            Achievements.Submit(Achievements.Type.boss2);
            ChangeState(States.Dead);
            Dispatch(died);
        }

        public void ShowLaser(bool value)
        {
            StartCoroutine(_ShowLaser(value));
        }

        IEnumerator _ShowLaser(bool value)
        {
            // Both showing and hiding wait 0.05 seconds first.
            yield return new WaitForSeconds(0.05f);
            laserShot.gameObject.SetActive(value);
            if (value)
            {
                var animators = laserShot.GetComponentsInChildren<tk2dSpriteAnimator>();
                foreach (var animator in animators)
                {
                    animator.PlayFromFrame(0);
                    animator.GetComponent<Collider2D>().enabled = true;
                }

                // Only the first animator's completion raises laserShotCompleted, once per shot.
                animators[0].AnimationCompleted = (animator, clip) => Dispatch(laserShotCompleted);

                // The beam's colliders stay live for the 0.25-second camera shake, then the
                // animations restart with colliders off and the body plays LaserOut.
                AppManager.Sleep(0.05f);
                AppManager.Camera.StartShake();
                yield return new WaitForSeconds(0.25f);
                AppManager.Camera.StopShake();
                foreach (var animator in animators)
                {
                    animator.PlayFromFrame(0);
                    animator.GetComponent<Collider2D>().enabled = false;
                }
                PlayAnimation(Boss1Animations.LaserOut);
            }
        }

        public System.Action laserShotCompleted;

        public void Flip()
        {
            IsFacingRight = !IsFacingRight;
            VectorUtils.FlipScaleX(animator.transform);
        }

        public void EnableChildColliders(bool value)
        {
            bladeCollider.gameObject.SetActive(value);
            topCollider.gameObject.SetActive(value);
            electricCollider.gameObject.SetActive(value);
        }

        public void DisableEngines(bool value)
        {
            // True lets the body fall slowly under physics with only the main collider active and
            // the laser hidden; false makes it kinematic and weightless with the child colliders
            // back on and rotation reset.
            this.Rigidbody.gravityScale = value ? 0.01f : 0f;
            this.Rigidbody.isKinematic = !value;
            Collider.enabled = value;
            EnableChildColliders(!value);

            if (!value)
            {
                transform.rotation = Quaternion.identity;
            }
            else
            {
                ShowLaser(false);
            }
        }

        public override void SlowMoKill_Start()
        {
            Sounds.Play(Sounds.Fx_Boss1FinalHit);
            Rigidbody.gravityScale = 0;
        }

        public override void SlowMoKill_End()
        {
            var playerPos = GameManager.player1.transform.position;
            // Pushes away from player 1 horizontally and downward: with the player on the left the
            // relative force is (10, -20), then full gravity returns.
            var pushDir = playerPos.x < Pos.x ? 0.5f : -0.5f;
            Rigidbody.AddRelativeForce(new Vector2(pushDir, -1) * 20);
            Rigidbody.gravityScale = 1;
        }

        void Update()
        {
            states.Update();
        }

        void OnTopCollider(Collider2D col)
        {
            if (Players.AllDead) return;
            if (col.gameObject.CompareTag(GameTags.KillJets) || col.gameObject.CompareTag(GameTags.FlipCollider))
            {
                // Jets hitting the top always explode; a jet moving downward counts as a hit from
                // above, while a player's flip collider never does.
                var wasHitFromAbove = false;
                var jet = col.gameObject.GetComponentInParent<JetshotScript>();
                if (jet)
                {
                    wasHitFromAbove = jet.vel.y < 0;
                    jet.Explode(true, 1, false);
                }

                // An electrified or sleeping boss keeps its state; otherwise the hit point is the
                // jet's position, or the player's when no jet hit.
                if (IsElectrified) return;
                if (states.CurrentState == sleepState) return;
                PlayerScript playerScript = jet ? jet.owner : col.GetComponentInParent<PlayerScript>();
                Vector3 hitPos = jet ? jet.Pos : playerScript.Pos;
                ChangeState(States.Pinball);
                pinballState.Hit(hitPos, false, wasHitFromAbove);
            }
        }

        void OnBodyCollider(Collider2D col)
        {
            if (Players.AllDead) return;
            if (col.gameObject.CompareTag(GameTags.KillJets))
            {
                var jet = col.GetComponentInParent<JetshotScript>();
                jet.Explode(true, 1, false);

                // Jets always explode on the body, but the hit only counts while already in
                // Pinball, passing true where top hits pass false.
                if (states.CurrentState == pinballState)
                {
                    pinballState.Hit(jet.Pos, true, jet.vel.y < 0);
                }
            }

            if (col.gameObject.CompareTag(GameTags.FlipCollider))
            {
                var player = col.GetComponentInParent<PlayerScript>();

                if (states.CurrentState == pinballState)
                {
                    pinballState.Hit(player.Pos, true, false);
                }
            }
        }

        void OnElectricCollision(Collider2D col)
        {
            if (Players.AllDead) return;
            if (!col.gameObject.CompareTag(GameTags.Player)) return;
            // The electric trigger hurts players only in the two electric states.
            if (IsElectrified)
            {
                HitPlayer(col.GetComponentInParent<PlayerScript>(), PlayerHitType.Electric);
            }
        }

        void OnBladeCollision(Collider2D col)
        {
            if (Players.AllDead) return;
            if (!col.CompareTag(GameTags.Player) && !col.CompareTag(GameTags.FlipCollider)) return;
            HitPlayer(col.GetComponentInParent<PlayerScript>());
        }

        public bool IsElectrified
        {
            get
            {
                return states.CurrentState == electricIdleState || states.CurrentState == electricRetreatState;
            }
        }

        void HitPlayer(PlayerScript player, PlayerHitType type = PlayerHitType.Normal)
        {
            // Damage is applied only when the player's model accepts a hit from this boss object.
            if (player.model.CanBeHit(gameObject))
                player.api.HitPlayer(type);
        }

        public bool IsSleeping
        {
            get
            {
                return states.CurrentState == sleepState;
            }
        }
    }

    /// <summary>
    /// Holds the boss on a fixed recover frame with animation stopped while sliding it back to the
    /// right end.
    /// </summary>
    class SleepState : FSMState<Boss1Script, Boss1Script.States>
    {
        public override Boss1Script.States Id
        {
            get { return Boss1Script.States.Sleeping; }
        }

        bool isWakingUp;
        bool isSleeping;

        public override void Enter()
        {
            entity.animator.AnimationCompleted = null;
            entity.animator.Stop();
            entity.sprite.SetSprite("Boss1Recover-2");
            isSleeping = false;
            isWakingUp = false;
        }

        public override void Update()
        {
            if (isWakingUp || isSleeping)
                return;

            var distToPt = Vector2.Distance(entity.transform.position, entity.RightPt);
            // MoveTowards lands exactly on RightPt, so the distance reaches 0; the boss then turns
            // to face left and Update goes idle.
            if (distToPt > 0)
            {
                entity.transform.position = Vector2.MoveTowards(entity.transform.position, entity.RightPt, 0.75f * Time.deltaTime);
            }
            else
            {
                isSleeping = true;
                if (entity.IsFacingRight)
                    entity.Flip();
            }
        }

        public void WakeUp()
        {
            entity.StartCoroutine(_WakeUp());
        }

        IEnumerator _WakeUp()
        {
            isWakingUp = true;
            yield return new WaitForSeconds(0.5f);
            // Subtracting a negative y offset raises the target 0.2 units; at 0.65 units per
            // second the rise takes about 0.3 seconds after the 0.5-second pause.
            var targetPos = entity.transform.position - new Vector3(0, -0.2f);
            while (UnityEngine.Vector2.Distance(entity.transform.position, targetPos) > 0.01)
            {
                var pos = Vector2.MoveTowards(entity.transform.position, targetPos, 0.65f * Time.deltaTime);
                entity.transform.position = pos;
                yield return null;
            }
            entity.ChangeState(Boss1Script.States.ElectricIdle);
        }
    }

    class ElectricIdleState : FSMState<Boss1Script, Boss1Script.States>
    {
        public override Boss1Script.States Id
        {
            get { return Boss1Script.States.ElectricIdle; }
        }

        float nextAttackTime;
        float startFollowTime;


        float sleepTime;

        public override void Enter()
        {
            var distToLeft = Mathf.Abs(entity.transform.position.x - entity.LeftPt.x);
            var distToRight = Mathf.Abs(entity.transform.position.x - entity.RightPt.x);
            // Entering more than 0.1 from both ends on x hands control to ElectricRetreat instead
            // of idling.
            if (distToLeft > 0.1f && distToRight > 0.1f)
            {
                entity.ChangeState(Boss1Script.States.ElectricRetreat);
            }
            else
            {
                // The tag makes the electric collider lethal while idle; Exit resets it to
                // Untagged.
                entity.electricCollider.tag = GameTags.KillPlayerElectric;
                entity.PlayAnimation(Boss1Animations.ElectricIdle);
                nextAttackTime = GameManager.Time + 3;
                startFollowTime = GameManager.Time + 0.25f;
                sleepTime = -1;
            }
        }

        public override void Update()
        {
            if (AppManager.Players.AllDead)
            {
                // With every player dead, sleepTime is set once to 0.5 seconds ahead and the boss
                // then goes back to sleep.
                if (sleepTime == -1) sleepTime = GameManager.Time + 0.5f;
                if (GameManager.Time > sleepTime)
                {
                    entity.ChangeState(Boss1Script.States.Sleeping);
                }
                return;
            }
            if (!AppManager.Players.AllDead && GameManager.Time > nextAttackTime)
            {
                // There is a 35 percent chance of Laser and otherwise Dash; the rest of this
                // Update still runs in the same frame.
                if (UnityEngine.Random.Range(0f, 1f) < 0.35f)
                {
                    entity.ChangeState(Boss1Script.States.Laser);
                }
                else
                {
                    entity.ChangeState(Boss1Script.States.Dash);
                }
            }
            var player = AppManager.Players.FindClosest(entity.Pos, float.MaxValue);
            if (!player && !entity.IsSleeping)
                entity.ChangeState(Boss1Script.States.Sleeping);
            else if (GameManager.Time > startFollowTime)
            {
                // Follows only on y at 0.5 times speed per second, tripled to 1.5 at speed 1 when
                // within 0.35 of the player on x.
                var delta = 0.5f * Time.deltaTime * entity.speed;
                if (Mathf.Abs(entity.transform.position.x - player.transform.position.x) < 0.35f)
                {
                    delta *= 3;
                }
                var targetPos = new Vector2(entity.transform.position.x, player.transform.position.y);
                var pos = Vector2.MoveTowards(entity.transform.position, targetPos, delta);
                entity.transform.position = pos;
            }
        }

        public override void Exit()
        {
            entity.electricCollider.tag = GameTags.Untagged;
        }
    }
}
