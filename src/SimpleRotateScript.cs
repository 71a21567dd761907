using UnityEngine;

public class SimpleRotateScript : MonoBehaviour {
	public float speed = 1f;
	// Update is called once per frame
	void Update () {
		// speed is in degrees per second around Z.
		transform.eulerAngles += new Vector3(0, 0, speed * Time.deltaTime);	
	}

}
