/*
 * Flies the third boss to a newly chosen waypoint with the moving colliders shown, dropping spores
 * on the way, and hands over to WaitAndAttack on arrival.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss3
{
	class MoveToPositionState:FSMState<Boss3, Boss3.State>
	{
		float spawnTime;
		int sporeCount;
        public MoveToPositionState() { }
		public override Boss3.State Id { get { return Boss3.State.MoveToPosition; } }
		
		public override void Enter ()
		{
			entity.EnableMovCollider();
            entity.animator.AnimationCompleted=null;
            entity.PlayAnimation(Boss3.Anims.Boss3Move, false);
            var next = entity.ChooseNextWaypoint();
            // The next waypoint is chosen before previous is shifted, so it avoids both the
            // waypoint just reached and the one before it.
            entity.previousWaypoint = entity.currentWaypoint;
            entity.currentWaypoint = next;
			spawnTime=Time.time+1f;
			// Spawning starts from the live spore count and continues until the count reaches 2,
			// first after one second and then every two. With one spore alive, only one more
			// appears.
			sporeCount=entity.sporeCount;
		}

        public override void Update()
        {
            if (!entity.currentWaypoint) return;
			if(sporeCount<2 && Time.time>spawnTime)
			{
				entity.SpawnSpore();
				sporeCount+=1;
				spawnTime=Time.time+2f;
			}
            var post = entity.currentWaypoint.position;
            // Within 0.1 units counts as arrived. While moving, the boss turns to face its
            // direction of travel.
            if (Vector2.Distance(entity.transform.position, post) > 0.1f)
            {
                entity.transform.position = Vector2.MoveTowards(
                    entity.Pos,
                    post,
                    entity.moveSpeed * Time.deltaTime);
                if (post.x > entity.Pos.x && !entity.IsFacingRight ||
                    post.x < entity.Pos.x && entity.IsFacingRight)
                {
                    entity.FlipX();
                }
            }
            else
            {
				entity.ChangeState(Boss3.State.WaitAndAttack);
            }
        }
		
		public override void Exit ()
		{
			entity.EnableMovCollider(false);			
		}
    }
}
