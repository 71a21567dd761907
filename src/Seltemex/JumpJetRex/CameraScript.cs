/*
 * Positions the main orthographic camera each frame. It follows a target or the centre of all live
 * players, or auto-scrolls along one axis, then clamps to a bounds box, eases, snaps to pixels and
 * adds vertical shake. Update runs that pipeline between the updateStarted and updateCompleted
 * callbacks. CheckScreenSize keeps width, height and the pixel zoom in step with the screen.
 * Static helpers build one camera per player and lay them out as split-screen viewports, and
 * SmoothCameraScript is a separate follower that eases toward the global camera's target.
 */
using UnityEngine;
using System.Collections.Generic;
using Seltemex.JumpJetRex.Player;
using Seltemex.JumpJetRex;
using Seltemex.Libs;
namespace Seltemex.JumpJetRex { 
public class CameraScript:GameBehavior {
	[HideInInspector]
	public float width;
	[HideInInspector]
	public float height;
	
	[HideInInspector]
	public float distanceX;
	[HideInInspector]
	public float distanceY;
	
	GameObject followTarget;

	public GameObject FollowTarget{get{return followTarget;}
		set{
			followTarget=value;
		}
	}

	public int minZoom=3;
	public Shader scanLineShader;
	public bool enableCoopCam;

	
	[Range(0,0.99f)]
	public float easeAmount;
	[Range(-0.5f,0.5f)]
	public float yOffset;
	[HideInInspector()]
	public bool enableDynamicScrollingSpeed=true;

	[HideInInspector]
	public CameraMode cameraMode;
	[HideInInspector]
	public float cameraScrollSpeed;
	[HideInInspector]
	public float startScrollTime;
	[HideInInspector]
	public Transform exitPlatform;

	public bool snapToPixels;
	
	public bool lockToBounds;
	public BoxCollider2D bounds;
	public Vector2 offset;

    public System.Action updateCompleted;
    public System.Action updateStarted;

	public float leftBoundsX;
	public float rightBoundsX;
	public float topBoundsY;
	public float bottomBoundsY;

    CameraEdgeBlockersScript edgeBlocker;


    /// <summary>
    /// Split-screen camera list, replaced by CreateSplitScreenCameras; index 0 is the main camera.
    /// </summary>
    static List<CameraScript> cameras=new List<CameraScript>();


	float shakeAmount=0;
	int screenHeight;
	PixelPerfectCamera pixelCam;
	Vector3 origPos;
	/// <summary>
	/// Unshaken, uneased target from the last frame. Auto-scroll advances from this value, so
	/// easing and shake do not slow or jitter the scroll.
	/// </summary>
	Vector3 truePos;
	public PlayerScript player;
	float prevShakeAmount;
	Vector3 shakeOffset;
	
	public Color BackgroundColor{
		get{
			return Camera.backgroundColor;
		}
		set{
			Camera.backgroundColor=value;
		}
	}
	
	void Awake(){
		// Registering in Awake lets other scripts find AppManager.Camera from their own Start. It
		// also points touch input at this camera.
		AppManager.Camera=this;
		var touchManager=FindObjectOfType<InControl.TouchManager>();
		if(touchManager){
			touchManager.touchCamera=Camera;
		}
	}
	// Use for initialization
	void Start () {
		edgeBlocker=GetComponentInChildren<CameraEdgeBlockersScript>();
		pixelCam=GetComponentInChildren<PixelPerfectCamera>();
		origPos=truePos=transform.position;
		CalculateBounds();
        CheckScreenSize();
		// Without a preset target, the camera follows the first live non-ghost player and jumps
		// straight to them instead of easing in.
		if(followTarget==null){
			player=FindPlayerInScene();
			if(player){
				FollowPlayer();
				transform.position=player.transform.position;
			}
		}
		var exit=GameObject.FindObjectOfType<ExitPlatformScript>();
		// The exit platform caps how far auto-scrolling can go in UpdateAutoScroll.
		if(exit!=null){this.exitPlatform=exit.transform;}
	}

	PlayerScript FindPlayerInScene(){
		foreach(var p in AppManager.Players.instances){
			if(p.model.IsAlive&&!p.model.IsGhost){
				return p;
			}
		}
		return null;
	}

	public void FollowPlayer(){
		if(player&&player.gameObject){
			FollowTarget=player.gameObject;
		}
		// Normal mode is set even when no player is found, which stops any auto-scroll.
		SetScrollMode(CameraMode.Normal);
	}

	public void MoveToPosition(Vector3 pos){
		truePos=transform.position=new Vector3(pos.x, pos.y,transform.position.z);
		// Clearing shakeOffset keeps the next Update's distanceY from counting an old shake as
		// movement.
		shakeOffset=Vector3.zero;
	}

	public void CalculateBounds(){
		if(!bounds||!lockToBounds){return;}
		// Each edge is the collider's world centre (transform plus offset) plus or minus half its
		// size.
		leftBoundsX=bounds.transform.position.x+bounds.offset.x-bounds.size.x*0.5f;
		rightBoundsX=bounds.transform.position.x+bounds.offset.x+bounds.size.x*0.5f;
		topBoundsY=bounds.transform.position.y+bounds.offset.y+bounds.size.y*0.5f;
		bottomBoundsY=bounds.transform.position.y+bounds.offset.y-bounds.size.y*0.5f;
	}
	void Update(){
        Dispatch(updateStarted);
        CheckScreenSize();
        if (FollowTarget==null){
			//There's no target set, break out of update for static cameras
			if(cameraMode==CameraMode.Normal||cameraMode==CameraMode.NormalWithEdges){
                Dispatch(updateCompleted);
                return;
			}
		}
		float targetX=truePos.x;
		float targetY=truePos.y;
		
		if(cameraMode==CameraMode.Normal||cameraMode==CameraMode.NormalWithEdges){
			if(FollowTarget){
				if(enableCoopCam && FollowTarget.GetComponentInParent<PlayerScript>()){
					CenterOnAllPlayers(ref targetX,ref targetY);
				}else{
					targetX=FollowTarget.transform.position.x;
					targetY=FollowTarget.transform.position.y;
				}
			}
		}else{
			UpdateAutoScroll(ref targetX, ref targetY);
		}
		// yOffset is a fraction of the view height, rounded to hundredths of a unit. For example,
		// yOffset 0.1 with height 2.2 gives 22, so 0.22.
		targetY+=Mathf.RoundToInt(yOffset*height*100)*0.01f;

		if(lockToBounds&&bounds!=null){
			CalculateBounds();
			// When the bounds are narrower than the view, the view's left edge is pinned to the
			// left bound instead of being centred.
			if(bounds.size.x<width){
				targetX=leftBoundsX+width*0.5f;
			}else{
				if(targetX<leftBoundsX+width*0.5f){
					targetX=leftBoundsX+width*0.5f;
				}
				if(targetX>rightBoundsX-width*0.5f){
					targetX=rightBoundsX-width*0.5f;
				}
			}
			
			// When the bounds are shorter than the view, the starting y is kept.
			if (bounds.size.y < height){
				targetY=origPos.y;
			}else{
				if (targetY > topBoundsY - height * 0.5f){
                    targetY=topBoundsY-height*0.5f;
				}
				if(targetY<bottomBoundsY+height*0.5f){
					targetY=bottomBoundsY+height*0.5f;
				}
			}
		}
		truePos=new Vector2(targetX,targetY);
		var lerpedPos=new Vector3(targetX,targetY,-100);
		if(easeAmount>0){
			// Each frame covers (1 - easeAmount) of the gap, never less than 1%. With 0.92, the
			// camera closes 8% of the gap per frame.
			var dif=(lerpedPos-Pos)*Mathf.Max(0.01f,1-easeAmount);
			lerpedPos=Pos+dif;
		}
		// Pixel snapping to 1/100 unit applies only when easing is off.
		if(snapToPixels&&easeAmount==0){
			lerpedPos=lerpedPos.SnapXY(100);
		}
		distanceX+=lerpedPos.x-Pos.x;
		// Pos.y still carries last frame's shake, so subtracting shakeOffset.y makes distanceY
		// count camera travel only. offset exposes both running totals.
		distanceY+=lerpedPos.y-(Pos.y-shakeOffset.y);

        offset = new Vector2(distanceX, distanceY);

        // Shake is added after truePos and the distances are recorded, so it never feeds back into
        // tracking.
        lerpedPos=ApplyCameraShake(lerpedPos);
		transform.position=lerpedPos;

        Dispatch(updateCompleted);
    }

	void CenterOnAllPlayers(ref float targetX, ref float targetY){
		var players=AppManager.Players.instances;
		if(players==null||players.Count==0){
			return;
		}
		// A single player is followed whatever their state. With more players, only those alive,
		// not ghosts and not warping out count, and if none qualify the target stays where it was.
		if(players.Count==1){
			targetX=players[0].Pos.x;
			targetY=players[0].Pos.y;
		}else{
			var bounds=new Bounds();
			bool boundsSet=false;
			foreach(PlayerScript p in players){
				if(p.model.IsAlive==true&&p.model.IsGhost==false&&p.model.CurrentState!=PlayerStateType.WarpOut){

					if(!boundsSet){
						// Seeding a zero-size box at the first player keeps the world origin out
						// of the box, which a default Bounds would include.
						bounds=new Bounds(p.Pos,Vector3.zero);
						boundsSet=true;
						continue;
					}
					bounds.Encapsulate(p.Pos);
				}
			}
			if(boundsSet){
				targetX=bounds.center.x;
				targetY=bounds.center.y;
			}
		}
	}
	
	Vector3 ApplyCameraShake(Vector3 pos){
		// Only y shakes, because x is zeroed; with shakeAmount 0.05 the offset is a y within
		// ±0.05.
		var newPos=Random.insideUnitSphere*shakeAmount;
		newPos.x=0;
		shakeOffset=newPos;
		pos+=newPos;
		return pos;
	}
	
	void CheckScreenSize(){
		width=Camera.orthographicSize* Camera.aspect * 2;
		height=Camera.orthographicSize*2;
		// Zoom is recomputed only when the screen height changes. A 1080-pixel screen at
		// zoomOverride 1 gives 1080/220 = 4.91, rounded to 5, then raised to at least minZoom.
		if(Screen.height!=screenHeight){
			screenHeight=Screen.height;
			var virtualWidth=220;
			var virtualHeight=virtualWidth/ this.zoomOverride ;
			var zoom=Mathf.Max( Mathf.RoundToInt(screenHeight/ virtualHeight ),1);
			if(DeviceUtils.PhysicalSize>6.5){
			}
			pixelCam.pixelZoom=Mathf.Max(zoom,minZoom);
			if(edgeBlocker){
				edgeBlocker.UpdateSize();
			}
		}
	
	}
	
	[Range(0.1f,2.0f)]
	public float zoomOverride=1.0f;
	public CameraBgScript bgScript;
	public void StartAutoScroll(CameraMode mode, float speed){
		SetScrollMode(mode);
		// Scrolling starts half a second of GameManager.RealTime after this call.
		startScrollTime=GameManager.RealTime+0.5f;
		cameraScrollSpeed=speed;
	}

	public void SetScrollMode(CameraMode mode){
		cameraMode=mode;
		if(edgeBlocker!=null){edgeBlocker.SetScrollMode(mode);}
	}

	public void StopAutoScroll(){
		// A value of -1 halts scrolling in UpdateAutoScroll while cameraMode stays as it was.
		startScrollTime=-1;
	}
	
	internal void StartShake(){
		shakeAmount=0.05f;
	}
	
	internal void StopShake(){
		shakeAmount=0;
	}
	
	public bool IsShaking{
		get{return Mathf.Abs(shakeAmount)>0;}
	}
	
	/// <summary>
	/// The cross axis follows the players' centre; this is skipped in coop when all players are
	/// dead, which leaves the current value. The scroll axis advances cameraScrollSpeed × 0.2 units
	/// per second, times a multiplier from m chosen by where the follow target sits relative to the
	/// camera. For example, speed 5 with the target far ahead gives 5 × 0.2 × 10 = 10 units per
	/// second. The scroll never passes the exit platform.
	/// </summary>
	void UpdateAutoScroll(ref float targetX, ref float targetY){
		var m=new float[]{1,2,5,10};
		var tx=targetX;
		var ty=targetY;
		if(GameManager.IsCoop==false||AppManager.Players.AllDead==false){
			this.CenterOnAllPlayers(ref tx, ref ty);
		}
		if(cameraMode==CameraMode.ScrollRight){
			if(GameManager.RealTime>startScrollTime&&startScrollTime!=-1){
				var speed=cameraScrollSpeed*0.2f*Time.deltaTime;
				if(FollowTarget&&enableDynamicScrollingSpeed){
					//The closer towards the center of the camera, the slower the speed of the camera
					var p=FollowTarget.transform.position;
					// Bands along x: more than 20% of width left of centre gives ×1, up to 10%
					// right gives ×2, up to 20% right gives ×5, and beyond that ×10.
					if(p.x<Pos.x-width*0.2f){
						speed*=m[0];
					}else if(p.x<Pos.x+width*0.1f){
						speed*=m[1];
					}else if(p.x<Pos.x+width*0.2f){
						speed*=m[2];	
					}else{
						speed*=m[3];
					}
				}
				targetX+=speed;
				if(exitPlatform){
					if(targetX>exitPlatform.position.x){
						targetX=exitPlatform.position.x;
					}
				}
			}
			targetY=ty;
			
		}
		if(cameraMode==CameraMode.ScrollLeft){
			if(GameManager.RealTime>startScrollTime&&startScrollTime!=-1){
				var speed=cameraScrollSpeed*0.2f*Time.deltaTime;
				if(FollowTarget&&enableDynamicScrollingSpeed){
					var p=FollowTarget.transform.position;
					//The closer towards the center of the camera, the slower the speed of the camera
					if(p.x>Pos.x+width*0.2f){
						speed*=m[0];
					}else if(p.x>Pos.x-width*0.15f){
						speed*=m[1];
					}else if(p.x>Pos.x-width*0.25f){
						speed*=m[2];	
					}else{
						speed*=m[3];
					}
					
				}
				targetX-=speed;
				if(exitPlatform){
					if(targetX<exitPlatform.position.x){
						targetX=exitPlatform.position.x;
					}
				}
			}
			targetY=ty;
		}
		if(cameraMode==CameraMode.ScrollUp){
			if(GameManager.RealTime>startScrollTime&&startScrollTime!=-1){
				var speed=cameraScrollSpeed*0.2f*Time.deltaTime;
				if(FollowTarget&&enableDynamicScrollingSpeed){
					var p=FollowTarget.transform.position;
					//The closer towards the center of the camera, the slower the speed of the camera
					if(p.y<Pos.y-height*0.2f){
						speed*=m[0];
					}else if(p.y<Pos.y+height*0.15f){
						speed*=m[1];
					}else if(p.y<Pos.y+height*0.25f){
						speed*=m[2];	
					}else{
						speed*=m[3];
					}
					
				}
				
				targetY+=speed;
				if(exitPlatform){
					if(targetY>exitPlatform.position.y){
						targetY=exitPlatform.position.y;
					}
				}
				
				
			}
			targetX=tx;
		}
		if(cameraMode==CameraMode.ScrollDown){
			if(GameManager.RealTime>startScrollTime&&startScrollTime!=-1){
				var speed=cameraScrollSpeed*0.2f*Time.deltaTime;
				if(FollowTarget&&enableDynamicScrollingSpeed){
					var p=FollowTarget.transform.position;
					//The closer towards the center of the camera, the slower the speed of the camera
					if(p.y>Pos.y+height*0.2f){
						speed*=m[0];
					}else if(p.y>Pos.y-height*0.15f){
						speed*=m[1];
					}else if(p.y>Pos.y-height*0.25f){
						speed*=m[2];	
					}else{
						speed*=m[3];
					}
				}
				targetY-=speed;
				if(exitPlatform){
					if(targetY<exitPlatform.position.y){
						targetY=exitPlatform.position.y;
					}
				}
				
			}
			targetX=tx;
		}
	}

	
	internal void CoopMode(bool value){
		enableCoopCam=value;
		// Coop turns on multi-player centring with heavy easing. Leaving coop sets easeAmount to
		// 0, which also lets pixel snapping apply again.
		easeAmount=value?0.92f:0;
	}
	
	
	/// <summary>
	/// Two cameras split into left and right halves. Three or four take quadrants, filling the top
	/// row first because viewport y 0.5 is the upper half. With fewer than two, no rect changes.
	/// Run this after CreateSplitScreenCameras has filled the list.
	/// </summary>
	public static void SizeSplitScreenCameras(){
		if(cameras.Count==2){
			cameras[0].Camera.rect=new Rect(0,0,0.5f, 1);
			cameras[1].Camera.rect=new Rect(0.5f,0,0.5f, 1);
		}else if(cameras.Count>=3){
			cameras[0].Camera.rect=new Rect(0,0.5f,0.5f, 0.5f);
			cameras[1].Camera.rect=new Rect(0.5f,0.5f,0.5f, 0.5f);
			cameras[2].Camera.rect=new Rect(0,0,0.5f, 0.5f);
			if(cameras.Count>=4){
				cameras[3].Camera.rect=new Rect(0.5f,0,0.5f, 0.5f);
			}
		}
	}

	/// <summary>
	/// Needs at least one player. It replaces the list, makes the main camera follow player 0, and
	/// adds one camera per further player, made by Clone from the main camera and following that
	/// player. If a CameraBgScript exists, each camera also gets a background on layer i.
	/// </summary>
	public static void CreateSplitScreenCameras(){
		var players=AppManager.Players.instances;
		cameras=new List<CameraScript>();
		AppManager.Camera.FollowTarget=players[0].gameObject;
		cameras.Add(AppManager.Camera);
		var bg=GameObject.FindObjectOfType<CameraBgScript>();
		if(bg){
			bg.ActiveCamera=AppManager.Camera;
			bg.SetLayer(0);
		}
		for(int i=1;i<players.Count;i++){
			var cam=cameras[0].Clone<CameraScript>(cameras[0],true);
			// Only the main camera keeps its AudioListener enabled, since Unity expects one active
			// listener.
			cam.GetComponent<AudioListener>().enabled=false;
			cameras.Add(cam);
			cam.FollowTarget=players[i].gameObject;
			if(bg){
				var cBg=cameras[0].Clone<CameraBgScript>(bg,true);
				cBg.ActiveCamera=cam;
				cBg.SetLayer(i);
			}
		}
	}
}}
/// <summary>
/// Eases its own transform with SmoothDamp so the global camera's follow target sits at the
/// horizontal centre, 35% up the viewport. The velocity field carries SmoothDamp's state between
/// steps.
/// </summary>
public class SmoothCameraScript: Seltemex.JumpJetRex.GameBehavior	//keep at mid level
{
	
	public UnityEngine.Transform target;
	public float dampTime = 0.15f;
	
	private Vector3 velocity = Vector3.zero;
	
	void FixedUpdate(){
        var followTarget=Seltemex.JumpJetRex.AppManager.Camera.FollowTarget;
        target=followTarget?followTarget.transform:null;
		if(target){
            Vector3 point = Camera.WorldToViewportPoint(target.position);
			Vector3 delta = target.position - Camera.ViewportToWorldPoint(new Vector3(0.5f, 0.35f, point.z));
			Vector3 destination = transform.position + delta;
			transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
		}
	}
	
}
