/*
 * Turns the boss into a falling wreck when it dies: engines off, an explosion, rotation unfrozen,
 * gravity scale 1 and drag 0.5. The collider then gets a new default material, and the inherited
 * isLocked flag is set last.
 */
using Seltemex.Sound;
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss1
{
    class DeadState : FSMState<Boss1Script, Boss1Script.States>
    {
        public override Boss1Script.States Id
        {
            get
            {
                return Boss1Script.States.Dead;
            }
        }

        public override void Enter()
        {
            entity.DisableEngines(true);
            entity.Explode();
            entity.Rigidbody.fixedAngle = false;
            entity.Rigidbody.gravityScale = 1f;
            entity.Rigidbody.drag = 0.5f;

            entity.Collider.enabled = false;
            entity.Collider.sharedMaterial = new PhysicsMaterial2D();
            entity.Collider.enabled = true;
            isLocked = true;
        }
    }
}
