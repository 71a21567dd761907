/*
 * Sizes an orthographic camera so a 160x144 target area fills the screen at the largest
 * whole-number pixel scale, then follows a focus object, optionally rounding its position to whole
 * screen pixels. Update calls ResizeCamToTargetSize whenever the screen size differs from the
 * stored _winSize, which starts at zero, so the first frame always resizes. Width and Height
 * expose the resulting world size.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
namespace Seltemex.JumpJetRex { 
public class PixelCameraScript:GameBehavior {
	public Vector2 targetViewportSizeInPixels = new Vector2(160f,144f);
	public bool lockToPixels=true;
	public float pixelsPerUnit=100f;
	
	[HideInInspector]public float Width;	//world width
	[HideInInspector]public float Height;	//world height
	
	int _currentScreenWidth;
	int _currentScreenHeight;
	float _pixelLockedPPU = 100.0f;
	Vector2 _winSize;
	
	
	void Start()
	{
		// At Start the focus defaults to an object tagged Player, if one is found.
		GameObject p = GameObject.FindGameObjectWithTag(GameTags.Player);
		if(p)
			this.CurrentFocus = p;
	}
	
	public GameObject CurrentFocus{//targeted game object - usually the player
		get;set;
	}
	
	public void ResizeCamToTargetSize(){
		if(_currentScreenWidth!=Screen.width || _currentScreenHeight!=Screen.height){
			
			float scaleX = Screen.width/ targetViewportSizeInPixels.x;
			float scaleY = Screen.height/targetViewportSizeInPixels.y;
			float targetAspect = 0;
			// The smaller of the two scales is used so the whole target area fits. A 1920×1080
			// screen gives 12 and 7.5, so 7.5, floored to 7.
			if(scaleX>scaleY)
			{
				targetAspect=scaleY;
			}else
			{
				targetAspect=scaleX;
			}

			int finalScale = Mathf.FloorToInt(targetAspect);
			if(finalScale<1)
				finalScale=1;
			
			// Half the screen height in art pixels, over pixelsPerUnit. 1080/2/7 = 77.14, so the
			// size is 0.7714.
			float h  = Screen.height/2f/finalScale/pixelsPerUnit;

			Camera.orthographicSize= h;
			// Screen pixels per world unit at this scale, for example 7 × 100 = 700, used by
			// Update's rounding.
			_pixelLockedPPU = finalScale*pixelsPerUnit;
		}
		_winSize = new Vector2(Screen.width,Screen.height);
		Width = Camera.orthographicSize * this.GetComponent<Camera>().aspect * 2;
		Height = Camera.orthographicSize * 2;
	}
	
	
	void Update(){
		if(_winSize.x!=Screen.width || _winSize.y!=Screen.height){
			ResizeCamToTargetSize();
		}
		
		if(Camera && CurrentFocus){
			var cp=this.CurrentFocus;
			
			var camPos = new Vector2(cp.transform.position.x, cp.transform.position.y);
			// With lockToPixels, rounds to 1/_pixelLockedPPU units. At 700, x = 1.2345 gives
			// 864.15, which rounds to 864, so x becomes 1.23429.
			float lx = lockToPixels ? Mathf.Round(_pixelLockedPPU * camPos.x) : _pixelLockedPPU * camPos.x;
			float ly = lockToPixels ? Mathf.Round(_pixelLockedPPU * camPos.y) : _pixelLockedPPU * camPos.y;
			// z is kept, so the camera stays at its own depth.
			Camera.transform.position = new Vector3(lx/_pixelLockedPPU,ly/_pixelLockedPPU, Camera.transform.position.z);
		}
	}
}
}
