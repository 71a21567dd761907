/*
 * Waits between attacks with only the body collider active, then switches to the chosen attack
 * state. The first attack is always Roar; later attacks are picked at random when the state is
 * entered.
 */
using UnityEngine;
using System;

namespace Seltemex.JumpJetRex.Boss2 {
    class NormalState : FSMState<Boss2, Boss2.State>
    {
        Boss2.State nextAttackState;
        int numAttacks;
        float nextAttackTime;
        /// <summary>
        /// Set by WakeUp and consumed on the next Enter, which shortens the wait from 2.5 seconds
        /// to 1.
        /// </summary>
        public bool quickAttack;

        public override Boss2.State Id
        {
            get
            {
                return Boss2.State.Normal;
            }
        } 

        public override void Enter()
        {
            entity.animator.AnimationCompleted = null;          
            entity.PlayAnimation(Boss2.Anims.Boss2Idle, false);
            entity.EnableColliders(false);
            entity.bodyCollider.gameObject.SetActive(true);
            if(quickAttack)
            {
                nextAttackTime = GameManager.Time + 1f;
                quickAttack = false;
            }
            else
            {
                nextAttackTime = GameManager.Time + 2.5f;
            }

            if(numAttacks == 0)
            {
                nextAttackState = Boss2.State.Roar;
            }
            else
            {
                // Integer Range excludes 3, so Smash, Trap and Roar each have a one in three
                // chance.
                var attack = UnityEngine.Random.Range(0, 3);
                switch (attack)
                {
                    case 0:
                        nextAttackState = Boss2.State.Smash;
                        break;
                    case 1:
                        nextAttackState = Boss2.State.Trap;
                        break;
                    default:
                        nextAttackState = Boss2.State.Roar;
                        break;
                }
            } 
        }

        public override void Update()
        {
            if (GameManager.Time > nextAttackTime)
            {
                entity.ChangeState(nextAttackState);
                // Counted after switching. numAttacks is never reset, so only the very first
                // attack is forced to Roar.
                numAttacks++;
            }
        }
    }
}
