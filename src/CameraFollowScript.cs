/*
 * Keeps this object on the game camera's x and y, with z 0, by moving it whenever the camera
 * raises updateCompleted; the camera is fetched lazily, subscribed in Start and unsubscribed in
 * OnDestroy.
 */
using UnityEngine;

public class CameraFollowScript : Seltemex.JumpJetRex.GameBehavior {
	
	Seltemex.JumpJetRex.CameraScript camera;
	public Seltemex.JumpJetRex.CameraScript Camera
	{
		get 
		{
			if(camera == null) camera = Seltemex.JumpJetRex.AppManager.Camera;
			return camera;
		}
	}

	// Use this for initialization
	void Start () {
		if (Camera != null) Camera.updateCompleted += OnCameraUpdateComplete;
	}

	void OnDestroy () {
		if (Camera != null) Camera.updateCompleted -= OnCameraUpdateComplete;
	}
	
	void OnCameraUpdateComplete() {
		transform.position = new Vector2 (Camera.Pos.x, Camera.Pos.y);
	}
}
