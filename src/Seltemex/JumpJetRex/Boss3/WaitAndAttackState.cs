/*
 * Idles between attacks. Enter sends the boss to move after three attacks, or otherwise picks the
 * next attack. Update launches that attack once 2.5 seconds have passed and the boss has been on
 * screen for over a second.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss3
{
	class WaitAndAttackState:FSMState<Boss3, Boss3.State>
	{
		float nextAttackTime;
        Boss3.State nextAttackState;
		public bool firstAttack=true;

		//OnScreen checks
		float onScreenTime;

		int attacksSinceMove;
		int attacksSinceRazorLeaf;

        public WaitAndAttackState() { }
		public override Boss3.State Id { get { return Boss3.State.WaitAndAttack; } }

		public override void Enter ()
		{					
			if(attacksSinceMove>=3)
			{
				attacksSinceMove=0;
				entity.ChangeState(Boss3.State.MoveToPosition);
				return;
			}
			
			entity.animator.AnimationCompleted=null;
            entity.PlayAnimation(Boss3.Anims.Boss3Idle, false);
            nextAttackTime = GameManager.Time + 2.5f;
			// The counters persist across visits, so after six attacks RazorLeaf is forced.
			// Otherwise Random.Range(0, 2) returns 0 or 1, an even choice between SpikeBurst and
			// SeedShot.
			if(attacksSinceRazorLeaf>=6)
			{
				attacksSinceRazorLeaf=0;
				nextAttackState=Boss3.State.RazorLeaf;
			}
			else
			{
				var r = UnityEngine.Random.Range(0, 2);
				if(r==0)
				{
	                nextAttackState = Boss3.State.SpikeBurst;
				}else if(r==1)
				{
					nextAttackState=Boss3.State.SeedShot;
				}
			}
        }

        public override void Update()
        {
            if (GameManager.Time > nextAttackTime && onScreenTime>1f)
            {
				attacksSinceMove+=1;
				attacksSinceRazorLeaf+=1;
				entity.ChangeState(nextAttackState);
			}

            //Check how long he's been on screen, and prevent 
            //attacks from happening when he's not shown.
            if(!entity.normalBody.GetComponent<Renderer>().isVisible)
			{
				// Leaving the screen resets the timer, so an attack needs an unbroken second of
				// visibility.
				onScreenTime=0;
			}
			else
			{
				onScreenTime+=Time.deltaTime;
			}
        }

    }
}
