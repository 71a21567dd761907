/*
 * Drives a level's background from the game camera. It registers itself on the camera and hands
 * over the bounds collider. Each LateUpdate it snaps to the camera and offsets up to eight
 * parallax layers. The sky tint comes from a static dayTime that advances on each Start, so
 * reloading the level steps through day and night hues. The tint is pushed to every CameraScript
 * and the overlay while the active camera's background differs from skyColor.
 */
using UnityEngine;
using Seltemex.JumpJetRex;

public class CameraBgScript : GameBehavior {

	public BoxCollider2D cameraBounds;

	public bool setCameraColor = true;

	public Color skyColor = Color.black;

	public Color skyColorNight = Color.black;
	public tk2dTiledSprite skyOverlay;
	public bool randomizeSky = true;

	Vector3 camPos;
	Vector2 camOffset;

	public static float dayTime = .5f; //Static so doesn't change when player restarts level

	public ParallaxLayer layer0;
	public ParallaxLayer layer1;
	public ParallaxLayer layer2;
	public ParallaxLayer layer3;
	public ParallaxLayer layer4;
	public ParallaxLayer layer5;
	public ParallaxLayer layer6;
	public ParallaxLayer layer7;
	
	public bool enableParallax = true;


	Color startSky;
	Color startSkyNight;
	
	CameraScript activeCamera;
	public CameraScript ActiveCamera{
		get{return activeCamera;}
		set{
			activeCamera = value;
			if(activeCamera) activeCamera.bgScript = this;
		}
	}
	
	void Awake()
	{
		ActiveCamera = AppManager.Camera;
	}


	void Start () {
		if (cameraBounds)
		{
			// Detaching keeps the bounds fixed in the world; LateUpdate moves this object to the
			// camera every frame and would otherwise drag its children along.
			cameraBounds.transform.parent = null;
			ActiveCamera.bounds = cameraBounds;
		}

		startSky = skyColor;

		startSkyNight = skyColorNight;

		// Adds 0.042 per level start and wraps above 1, e.g. 0.98 becomes 1.022, then 0.022.
		dayTime += .042f;
		if (dayTime > 1) dayTime--;

		UpdateSkyColor();
	}


	void UpdateSkyColor()
	{
		// Up to dayTime 0.5 the day color's hue shifts by dayTime*2, above it the night color's
		// hue shifts by (dayTime-0.5)*2. Example: dayTime 0.75 with night hue 0.7 gives 1.2,
		// wrapped to 0.2.
		HSBColor color = HSBColor.FromColor(startSky);
		
		if (randomizeSky)
		{
			float timeOffset = dayTime * 2;
			if (dayTime > .5f)
			{
				color = HSBColor.FromColor(startSkyNight);
				timeOffset = (dayTime - .5f) * 2;
			}
			
			color.h += timeOffset;
		}

		// Hue plus offset is at most 2, so one subtraction brings it back into range.
		if (color.h > 1) color.h--;
		skyColor = color.ToColor();
	}


	void LateUpdate()
	{
		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.B))
		{
			UpdateSkyColor();
		}
		
		// If parallax bounds has changed after camera
		// exited bounds, reattach
		if (cameraBounds && !ActiveCamera.bounds ) {
			ActiveCamera.bounds = cameraBounds;
		}
		
		// Camera sky color changed
		if (ActiveCamera.BackgroundColor != skyColor)
		{
			//Apply color to all cameras
			if (setCameraColor)
			{
				var cameras = FindObjectsOfType<CameraScript>();
				foreach (var cam in cameras)
				{
					cam.BackgroundColor = skyColor;
				}
			}
			
			if (skyOverlay != null) 
			{
				skyOverlay.color = new Color(skyColor.r, skyColor.g, skyColor.b, 1);
			}
		}
		
		// The Vector2 becomes a Vector3 with z = 0, so this object takes the camera's x and y at
		// depth 0.
		camPos = new Vector2(ActiveCamera.transform.position.x, ActiveCamera.transform.position.y);
		camOffset = new Vector2(ActiveCamera.distanceX, ActiveCamera.distanceY);
		transform.position = camPos;
		
		if (!enableParallax) return;
		if (layer0.target) updateParallax(layer0);
		if (layer1.target) updateParallax(layer1);
		if (layer2.target) updateParallax(layer2);
		if (layer3.target) updateParallax(layer3);
		if (layer4.target) updateParallax(layer4);
		if (layer5.target) updateParallax(layer5);
		if (layer6.target) updateParallax(layer6);
		if (layer7.target) {
			float cameraOffsetY = updateParallax(layer7);
		}
	}


	/// <summary>
	/// Offsets a layer from the camera by camOffset times its speed. A positive constrainY caps the
	/// vertical offset from above, a negative one from below. Example: camOffset.y 4 and speed 0.5
	/// give 2, and constrainY 1.5 clamps that to 1.5.
	/// </summary>
	float updateParallax(ParallaxLayer layer) {
		var cameraOffsetY = camOffset.y * layer.speed;
		if ((layer.constrainY != 0) &&
				(layer.constrainY > 0 && cameraOffsetY > layer.constrainY)
				||
				(layer.constrainY < 0 && cameraOffsetY < layer.constrainY))
		{
			cameraOffsetY = layer.constrainY;
		}

		layer.target.position =
			new Vector2(camPos.x - camOffset.x * layer.speed, camPos.y - cameraOffsetY);

		return cameraOffsetY;
	}


	//Put mesh objects to comprarable layer
	public void SetLayer(int value)
	{
		// Only Camera1 to Camera4 are touched: value 2 adds "Camera3" to the culling mask and
		// removes the other three.
		for (int i = 0; i < 4; i++)
		{
			//Enable layer on camera
			if (i == value)
			{
				ActiveCamera.Camera.cullingMask |= 1 << LayerMask.NameToLayer("Camera" + (i + 1));
			}
			else
			{
				ActiveCamera.Camera.cullingMask &= ~(1 << LayerMask.NameToLayer("Camera" + (i + 1)));
			}

		}

		foreach (var a in GetComponentsInChildren<Transform>(true))
		{
			a.gameObject.layer = LayerMask.NameToLayer("Camera" + (value + 1));
		}
	}
}
