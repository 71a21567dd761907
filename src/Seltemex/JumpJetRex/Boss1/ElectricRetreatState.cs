/*
 * Walks the electrified boss across to the edge point opposite its facing at 2.5 units per second,
 * then returns to ElectricIdle. The electric collider carries the KillPlayerElectric tag only
 * while this state lasts.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss1
{
    class ElectricRetreatState : FSMState<Boss1Script, Boss1Script.States>
    {
        Vector2 targetPos;

        public override Boss1Script.States Id
        {
            get
            {
                return Boss1Script.States.ElectricRetreat;
            }
        }

        public override void Enter()
        {
            entity.PlayAnimation(Boss1Animations.ElectricIdle);
            entity.electricCollider.tag = GameTags.KillPlayerElectric;
            // Facing right picks LeftPt, so the boss backs away without turning.
            targetPos = entity.IsFacingRight? entity.LeftPt : entity.RightPt;
        }
        
        public override void Update()
        {
            var pos = (Vector2)entity.transform.position;

            if( Mathf.Abs(targetPos.x - pos.x) < 0.05f)
            {
                entity.ChangeState( Boss1Script.States.ElectricIdle);
                return;
            }

            pos = Vector2.MoveTowards(pos, targetPos, 2.5f * Time.deltaTime);
            // MoveTowards also steps toward the target's y, but y is reset to the current height,
            // so only horizontal motion remains.
            pos.y = entity.transform.position.y;
            entity.transform.position = pos;
        }

        public override void Exit()
        {
            entity.electricCollider.tag = GameTags.Untagged;
        }
    }
}
