/*
 * Spawns one or more debris prefabs at this object's position on start. Each copy gets a small
 * random horizontal offset and is parented under one container object that all spawners share.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebrisSpawner : MonoBehaviour {

	/// <summary>
	/// Static, so every spawner uses the same container; the first spawner to find it null creates
	/// it.
	/// </summary>
	static Transform debrisParent;
	public List<Transform> debrisPrefabs;
	public int numInstances = 3;

	void Start () 
	{
		if(debrisParent == null)
		{
			debrisParent = new GameObject().transform;
			debrisParent.gameObject.name = "DebrisContainer";
		}

		// Unity's integer Random.Range excludes its upper bound, so numInstances 3 yields 1 or 2
		// pieces.
		for(int i=Random.Range(1,numInstances),il=0; il<i; il++)
		{
			Transform prefab = debrisPrefabs[Random.Range(0,debrisPrefabs.Count)];
			Transform instance = Instantiate(prefab, transform.position, Quaternion.identity) as Transform;
			
			instance.transform.position += new Vector3(Random.Range(-.05f, .05f), 0,0);
			
			instance.transform.parent  = debrisParent;
		}
	}
}
