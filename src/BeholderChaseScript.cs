/*
 * Drives a beholder enemy that waits at its spawn point, locks on to a player entering the start
 * trigger, follows and shoots that player, and drifts home once no target is left. The trigger
 * callbacks only set activeTarget and copy it to the child BeholderScript. Update turns the target
 * into targetPos and decides when to fire. FixedUpdate pushes the body toward targetPos.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.Libs;
using Seltemex.JumpJetRex.Player;
public class BeholderChaseScript: GameBehavior {	//keep at mid level
	public ColliderDispatcher startTrigger;
	public ColliderDispatcher endTrigger;
	public float moveSpeed=1;
	public float maxSpeed=6;

	PlayerScript activeTarget;
	BeholderScript beholder;
	Vector3 startPos;
	Vector3 targetPos;
	Rigidbody2D[] rigidbodies;

	void Start () {
        beholder=GetComponentInChildren<BeholderScript>();
		beholder.isChaser=true;
		rigidbodies=GetComponentsInChildren<Rigidbody2D>();
		startTrigger.triggerEnter+=OnStartTriggered;
		// The chase is released on endTrigger's exit, so it lasts until the player leaves the end
		// trigger, not the start one.
		endTrigger.triggerExit+=OnEndTriggered;
		startPos=Pos;
		targetPos=startPos;
	}

	void OnEndTriggered (Collider2D obj)
	{
		var p=obj.GetComponentInParent<PlayerScript>();
		if(p==activeTarget){
            activeTarget = null;
		}

        //if there's another player in the start trigger, chase that player
        var closest=AppManager.Players.FindClosest(Pos, float.MaxValue);
        if(closest){
            // The start trigger is read as a CircleCollider2D and its radius is the range, so a
            // player already standing in the start area takes over the chase.
            var col=startTrigger.GetComponent<Collider2D>() as CircleCollider2D;
            var dist=Vector2.Distance(closest.Pos, Pos);
            if(dist<col.radius){
                activeTarget=closest;
            }
        }
		beholder.activeTarget=activeTarget;
	}

	void OnStartTriggered (Collider2D obj)
	{
        // A new arrival is ignored while a target is held.
        if(activeTarget!=null){return;}
        activeTarget=obj.GetComponentInParent<PlayerScript>();
        beholder.activeTarget=activeTarget;
	}
	
	// Update is called once per frame
	void Update () {
		if(beholder.IsDead){return;}
        
		if(activeTarget){
            targetPos=activeTarget.Pos;
            // The aim point is 0.7 units to the side of the player that faces the beholder: if the
            // player is right of it, the point is on the player's left.
            targetPos.x+=activeTarget.X > X ? -0.7f : 0.7f;
			if(Mathf.Abs(activeTarget.Y-Y)<0.5f && activeTarget.model.CanBeHit(null)){
				beholder.Shoot();
			}
		}else{
			if (Vector2.Distance(Pos, startPos) > 0.1f){
				// Each frame moves targetPos one step toward home at half moveSpeed per second, so
				// the return is slower than the chase.
				targetPos = Vector2.MoveTowards(Pos, startPos, moveSpeed * Time.deltaTime*0.5f);
			}

		}
	}

	void FixedUpdate(){
		if(beholder.IsDead){return;}
		if(Vector2.Distance(Pos, targetPos) > 0.1f){
			// The force grows with the distance to targetPos, and the resulting velocity is then
			// clamped to maxSpeed.
			Rigidbody.AddForce((Vector2)(targetPos-Pos)*moveSpeed*100*Time.smoothDeltaTime);
			Rigidbody.velocity=Vector2.ClampMagnitude(Vel,maxSpeed);
		}
		foreach(var rb in rigidbodies){
			// Every child body, including this object's own if it has one, is pinned to the root
			// position each step so the parts move as one.
			rb.transform.position=Pos;
		}
	}
}
