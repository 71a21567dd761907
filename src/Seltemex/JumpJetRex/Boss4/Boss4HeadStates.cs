/*
 * States of a fourth-boss head, each given the head as entity. Idle waits a random delay and,
 * while the head is awake, moves to Attack, whose coroutine fires goop and returns to Idle. Hit
 * shows a hurt face for half a second; Dead shows a stunned or dead face and respawns the head
 * while lives remain; Sleep shows idle and may refill a dead head without waking it.
 */
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss4
{
    internal class Boss4HeadHitState : FSMState<Boss4HeadScript, Boss4HeadScript.State>
    {
        public override Boss4HeadScript.State Id
        {
            get
            {
                return Boss4HeadScript.State.Hit;
            }
        }

        float hitEndTime;

        public Boss4HeadHitState()
        {
        }

        public override void Enter()
        {
            entity.ShowHitFace();
            Sounds.Play(Sounds.Fx_Thud, 1f, 0, 0.35f);
            // This half second runs on GameManager.Time, unlike the ClockTime used by the other
            // timed states.
            hitEndTime = GameManager.Time + 0.5f;
        }

        public override void Update()
        {
            if (GameManager.Time > hitEndTime) {
                entity.ChangeState(Boss4HeadScript.State.Idle);
            }
        }
    }

    internal class Boss4HeadDeadState : FSMState<Boss4HeadScript, Boss4HeadScript.State>
    {
        public override Boss4HeadScript.State Id
        {
            get
            {
                return Boss4HeadScript.State.Dead;
            }
        }

        public float respawnTime;

        public Boss4HeadDeadState()
        {
        }

        public override void Enter()
        {
            Sounds.Play(Sounds.Fx_Thud, 1f, 0, 0.35f);
            Sounds.Play(Sounds.Fx_Boss4Hurt, 1f, 0, 0.2f);
            // With numLives starting at 2, the first two deaths show the stunned face and respawn,
            // each spending a life; the third finds numLives at 0 and shows the dead face with no
            // respawn.
            entity.ShowDeadFace(entity.numLives > 0);
            respawnTime = GameManager.ClockTime + entity.respawnTime;
        }

        public override void Update() {
            // Once lives run out no respawn is ever checked, so the head stays in this state.
            if (entity.numLives <= 0) return;
            if (GameManager.ClockTime > respawnTime) {
                Sounds.Play(Sounds.Fx_Thud, 1f, 0, 1f);
                entity.Respawn();
            }
        }
    }

    internal class Boss4HeadSleepState : FSMState<Boss4HeadScript, Boss4HeadScript.State>
    {
        public override Boss4HeadScript.State Id
        {
            get
            {
                return Boss4HeadScript.State.Sleep;
            }
        }

        public Boss4HeadSleepState()
        {
        }

        public override void Enter()
        {
            entity.Idle();
            // IsDead reads the state held before sleeping; a dead head with lives left is refilled
            // and spends a life but is not sent to Idle.
            if (entity.IsDead && entity.numLives > 0) {
                entity.Respawn(false);
            }
        }

    }

    internal class Boss4HeadIdleState : FSMState<Boss4HeadScript, Boss4HeadScript.State>
    {
        public override Boss4HeadScript.State Id
        {
            get
            {
                return Boss4HeadScript.State.Idle;
            }
        }

        public float attackTime;

        public Boss4HeadIdleState()
        {
        }

        public override void Enter()
        {
            entity.Idle();
            UpdateAttackTime();
        }

        void UpdateAttackTime() {
            // With spawnDelay 2 the wait is 1 to 3 seconds; initialWait is added before the first
            // attack after waking, because WakeUp resets attackCount to 0.
            attackTime = GameManager.ClockTime + entity.spawnDelay * Random.Range(0.5f, 1.5f);
            if (entity.attackCount == 0) {
                attackTime += entity.initialWait;
            }
        }

        public override void Update()
        {
            // While the head sleeps the deadline can pass, and it then attacks on the first frame
            // after waking.
            if (entity.isAwake && GameManager.ClockTime > attackTime) {
                entity.ChangeState(Boss4HeadScript.State.Attack);
            }
        }
    }

    internal class Boss4HeadAttackState : FSMState<Boss4HeadScript, Boss4HeadScript.State>
    {
        public override Boss4HeadScript.State Id
        {
            get
            {
                return Boss4HeadScript.State.Attack;
            }
        }

        System.Collections.IEnumerator attackRoutine;

        public Boss4HeadAttackState()
        {
        }

        public override void Enter()
        {
            entity.Idle();
            attackRoutine = _ShootGoop();
            entity.StartCoroutine(attackRoutine);
        }

        System.Collections.IEnumerator _ShootGoop() {
            entity.ShowShootFace();

            Sounds.Play(Sounds.Fx_Boss4Hurt, 0.75f, 0f, 1.25f);

            // The first volley after waking has three shots and later ones one; each angle is
            // scaled by a random 0.9 to 1.1 and truncated, so 180 gives about 162 to 198.
            int numShots = entity.attackCount == 0 ? 3 : 1;
            for (int i = 0; i < numShots; i++) {
                yield return new WaitForSeconds(0.1f);
                entity.ShootGoop((int)(entity.shotAngle * Random.Range(0.9f, 1.1f)));
            }
            // attackCount rises only when the volley finishes; an interrupted attack leaves it
            // unchanged.
            entity.attackCount++;

            yield return new WaitForSeconds(0.1f);
            entity.ChangeState(Boss4HeadScript.State.Idle);

        }

        public override void Exit()
        {
            // Stopping the routine on exit cancels pending shots when a hit or death moves the
            // head out of Attack.
            entity.StopCoroutine(attackRoutine);
        }
    }
}
