/*
 * Moves a transform toward each waypoint in turn, pausing waitTime seconds on arrival, either
 * bouncing back and forth through the list or looping to the start. It moves itself each frame
 * when autoMove is on, or through Move with another transform and speed; while the pause coroutine
 * runs, Move does nothing.
 */
using UnityEngine;
using System.Collections;
using Seltemex.JumpJetRex;

[System.Serializable]
public class WaypointFollowerScript: GameBehavior
{
	public float waitTime = .5f;
	public Transform[] waypoints;
	public bool autoMove;
	public float autoMoveSpeed = 1;
	public bool pingPong = true;

	[HideInInspector]
	public bool isWaiting;



	/// <summary>
	/// Shared by all followers and created once as a child of the game manager.
	/// </summary>
	public static GameObject parent;

	int currentWaypointIndex;

	void Start()
	{
		currentWaypointIndex = 0;

		if (parent == null && GameManager)
		{
			parent = new GameObject();
			parent.transform.parent = GameManager.transform;
		}

		//Make sure we aren't bound to a specific platform.
		for (int i = waypoints.Length - 1; i >= 0; i--)
		{
			// Unparenting keeps each waypoint's world position fixed even if its former parent
			// moves.
			waypoints[i].parent = null;
		}
	}
	public Transform CurrentWaypoint
	{
		get
		{
			if (currentWaypointIndex < waypoints.Length)
				return waypoints[currentWaypointIndex];
			else
				return null;
		}
	}
	void Update()
	{
		if (autoMove)
			Move(transform, autoMoveSpeed);
	}


	int indexDir = 1;
	internal void Move(Transform transform, float speed)
	{
		if (isWaiting)
			return;

		if (CurrentWaypoint == null)
			return;

		// At speed 1 this covers 100 units per second.
		transform.position = Vector3.MoveTowards(transform.position, CurrentWaypoint.position, speed * Time.deltaTime * 100);

		//Get dist from current platform to current waypoint
		if (Vector3.Distance(transform.position, CurrentWaypoint.position) < .01)
		{
			StartCoroutine(_NextWaypoint());
		}
	}

	IEnumerator _NextWaypoint()
	{
		isWaiting = true;
		yield return new WaitForSeconds(waitTime);

		if (pingPong)
		{
			currentWaypointIndex += indexDir;

			// With 3 waypoints, ping-pong visits 0, 1, 2, 1, 0, 1 and so on.
			if (currentWaypointIndex == waypoints.Length && indexDir == 1)
			{
				currentWaypointIndex = waypoints.Length - 2;
				indexDir = -1;
			}
			if (currentWaypointIndex < 0)
			{
				currentWaypointIndex = 1;
				indexDir = 1;
			}
		}
		else
		{
			currentWaypointIndex ++;

			if (currentWaypointIndex == waypoints.Length)
			{
				currentWaypointIndex = 0;
			}

		}
		isWaiting = false;
	}
}
