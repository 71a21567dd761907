/*
 * Base for bosses: health, a died event, no-op virtual hooks for waking, dying and slow-motion
 * kills, and a shortcut to the players.
 */
using Seltemex.JumpJetRex;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
    public class BaseBossScript : GameBehavior
    {
        public float health = 10;

        public System.Action died;

        public virtual void Die() { }
        public virtual void WakeUp() { }
        public virtual void SlowMoKill_End() { }
        public virtual void SlowMoKill_Start() { }

        public PlayersManager Players { get { return AppManager.Players; } }
    }
}
