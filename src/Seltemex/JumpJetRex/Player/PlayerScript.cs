/*
 * Ties the player's model, API, input and view together on one game object. Awake builds the model
 * and then the API, switches off the special-move colliders and enters Normal; Start then loads
 * the skin. Update refreshes the head sprite and pixel-snapped view, runs the model, resets
 * horizontal boost on a direction reversal, and reads input last. FixedUpdate applies thrust, runs
 * state physics and then caps speeds. Ghost-mode players skip both the simulation and input.
 */
using Seltemex.Common;
using Seltemex.Libs;
using Seltemex.Sound;
using UnityEngine;

namespace Seltemex.JumpJetRex.Player
{
	[System.Serializable]
	public class PlayerScript : GameBehavior
    {

        //settings
        public int[] coinsPerBonusLevel;
        public float coinBonusDuration=3;
        public PlayerThrusterProps thrusterProps;
		public PlayerPrefabs prefabs;
		public PlayerModel model;
		public PlayerApi api;
		public PlayerActions actions = new PlayerActions();
		//ui
		public tk2dSprite headSprite;
		public tk2dSprite bodySprite;
		//references
		public Transform bodyColliders;
		public Transform rocketColliders;
		public Transform dashColliders;
		public Transform flipColliders;
		public Transform shotSpawnPosition;
		public Transform dropColliders;
		[HideInInspector]
		public Material material;
		[HideInInspector]
		public Texture2D currentTexture;
		public InputSource inputSource;
		[HideInInspector]
		public GameObject view;
		[HideInInspector]
		public PlayerCollisions collisionScript;
		[HideInInspector]
		public PhotonPlayerController photonController;
		[HideInInspector]
		public bool snapToPixels;
		[HideInInspector]
		public int deathCount=0;
		bool disableInputs;
		Vector3 initialHeadPos;
		/// <summary>
		/// Position of the visual root, which UpdateSnappedView moves to the pixel-snapped body
		/// position.
		/// </summary>
		public Vector2 SnappedPosition
        {
			get {
				return view.transform.position; }
        }

		internal BootParticlesScript	bootParticles;
		internal GameObject corpseContainer;
		internal float origGravity;
		internal SpriteFlasher flasher;

		public bool DisableInputs
		{
			get { return disableInputs; }
			set { disableInputs = value;}
		}

		//id
		public int PlayerIndex
        {
			// The physics layer depends on the index. Before the API exists (Awake creates the
			// model first) only the stored index changes, and Awake calls InitPhysicsLayer itself.
			set { this.model.playerIndex = value;
				if(api != null)
					api.InitPhysicsLayer();
			}
			get { return this.model.playerIndex;}
        }


		void Awake()
        {
			
			corpseContainer = new GameObject();
			corpseContainer.name = "Corpses ";
			this.deathCount = 0;
			// The starting gravity is saved before anything changes it; EnableColliders and the
			// state code restore it from here.
			this.origGravity = Rigidbody.gravityScale;

			view = animator.transform.parent.gameObject;
			// The model is built before the API because its constructor reads the animator and
			// thrusterProps and builds the state machine; the API is created next.
			model = new PlayerModel(this);
			api = new PlayerApi(this);
			api.InitHealth();
			api.InitPhysicsLayer();
			api.EnableDashColliders(false);
			api.EnableDropColliders(false);
			api.EnableRocketColliders(false);
			api.EnableFlipColliders(false);

			flasher = gameObject.AddComponent<SpriteFlasher>();
			flasher.parent = view;

			collisionScript = GetComponentInChildren<PlayerCollisions>();
			this.ErrorIfNull(collisionScript);
			bootParticles = GetComponentInChildren<BootParticlesScript>();
			this.ErrorIfNull(bootParticles);

			this.initialHeadPos = headSprite.transform.localPosition;
			// Normal is entered last, after the colliders, flasher, child scripts and the head's
			// rest position are set up.
			this.api.SetState(PlayerStateType.Normal, true);
		}

        private void Start()
        {
			LoadSkin();
        }

        /// <summary>
        /// Gives this player its own copy of the head's material with the palette-swap shader and
        /// assigns it to every sprite under the view, inactive ones included. Palette changes then
        /// affect only this player. If skin loading throws, the stack trace is logged and the
        /// current model skin is returned.
        /// </summary>
        public PlayerSkin LoadSkin()
        {
			material = Instantiate(headSprite.GetComponent<Renderer>().material);
			material.shader = Shader.Find("Seltemex/PalletteSwapper");
			var sprites = view.GetComponentsInChildren<tk2dSprite>(true);
			foreach(var sprite in sprites)
            {
				sprite.GetComponent<Renderer>().material = material;
				sprite.disableSharedMaterials = true;
            }

			//jets
			api.SetJetsPallette(model.skin.jets, true);
          
            try {
				api.InitDefaultSkins();
				// Only non-ghost players without an explicitly set skin load the saved skin for
				// their index.
				if (!model.IsGhost && !model.wasSkinSet)
				{
					return api.LoadSkinForPlayer(model.playerIndex);
				}
			}catch(System.Exception e)
            {
				Debug.LogError(e.StackTrace);
            }

			return model.skin;

		}

        void Update()
		{
            this.UpdateHeadSprite();

			if (AppManager.Settings != null)
			{
				this.model.disableDashCancel = AppManager.Settings.disableDashCancel;
			}

			if (this.model.mode != PlayerMode.Ghost)
			{
				UpdateSnappedView();

				model.Update();
				
				// This runs before this frame's input is read, so it compares the previous two
				// snapshots. -0.5 then 0.7 counts as a flip, while 0 on either side does not.
				var hasDirectionFlipped = 
					(model.prevInput.hAxis < 0 && model.input.hAxis > 0) ||
					(model.prevInput.hAxis > 0 && model.input.hAxis < 0);
				
				if (hasDirectionFlipped)
				{
					api.CurrentHzBoost = 0;
				}
 
				if (inputSource != null)
				{
					// While inputs are disabled, the snapshot is cleared every frame and prevInput
					// is left as it was.
					if (DisableInputs)
					{
						model.input.Reset();
					}
					else
					{
						UpdateLocalInputs();
					}
				}
			}
			this.Dispatch(actions.updateCompleted, this);
		}

        /// <summary>
        /// Along with the colliders, this toggles input the opposite way, stops the body, and gives
        /// it zero gravity when disabled or the saved gravity when enabled.
        /// </summary>
        public override void EnableColliders(bool value=true,GameObject parent = null)
        {
			base.EnableColliders(value,parent);
			DisableInputs = !value;

			Rigidbody.velocity = Vector2.zero;
			Rigidbody.gravityScale = value==true ? origGravity : 0;
        }

        /// <summary>
        /// Draws the head as its own sprite, using the head state for the current clip and frame.
        /// Offsets are in hundredths and scaled by the absolute x scale capped at 1: a state of (5,
        /// -3) moves the head by (0.05, -0.03) from its rest position. The head is hidden when
        /// there is no state or the body renderer is off.
        /// </summary>
        public void UpdateHeadSprite()
        {
			if (animator.CurrentClip == null) return;

			this.model.currentHeadState =
				RexAnims.GetHeadState(animator.CurrentClip.name, animator.CurrentFrame);

            
			if (this.model.currentHeadState == null || !animator.GetComponent<Renderer>().enabled)
			{
				headSprite.GetComponent<Renderer>().enabled = false;
			}
			else
			{
				var xScale = Mathf.Min(Mathf.Abs(transform.localScale.x), 1);
				var state = this.model.currentHeadState;
				
				headSprite.GetComponent<Renderer>().enabled = true;
				this.headSprite.transform.localPosition = (this.initialHeadPos + new Vector3(state.x * 0.01f, state.y *0.01f, 0)) * xScale;
				
				if (this.model.skin != null)
				{
					string headType = System.Enum.GetName(typeof(SkinHeadType), this.model.skin.head);
					string spriteName = RexHeads.GetSkinHead(headType, state.image, headSprite,
						model.currentAnimation);
					this.headSprite.SetSprite(spriteName);

					// In the Dead animation, a head sprite whose name differs from headType plus
					// the frame image is tilted 15 degrees; every other case resets the rotation.
					if(model.currentAnimation == RexAnims.Dead && spriteName != headType+state.image)
                    {
						headSprite.transform.localEulerAngles = new Vector3(0, 0, 15);
                    } else
                    {
						headSprite.transform.localEulerAngles = Vector3.zero;
                    }
				}
			}
        }

        void UpdateSnappedView()
		{
			snapToPixels = !model.IsGhost;
			// Ghosts follow the raw transform position; all other players get the SnapXY(100)
			// position.
			Vector2 target = snapToPixels ? transform.position.SnapXY(100) : transform.position;
			view.transform.position = target;
		}

		internal void UpdateLocalInputs()
		{
			// The old snapshot is saved before any field is overwritten, so prevInput holds last
			// frame's values.
			model.prevInput.Copy(model.input);
			model.input.hAxis = inputSource.DirectionX;

			// Dead zone: a stick reading such as 0.08 becomes 0, so slight drift neither moves the
			// player nor counts as a direction.
			if (Mathf.Abs(model.input.hAxis) < 0.1f)
				model.input.hAxis = 0.0f;
			
			model.input.jumpIsDown = inputSource.IsJumpPressed;
			model.input.jumpWasTapped = inputSource.WasJumpPressed;
			model.input.dropIsDown = inputSource.IsDropPressed;
			model.input.dropWasTapped = inputSource.WasDropPressed;
			model.input.rocketIsDown = inputSource.IsRocketPressed;
			model.input.rocketWasTapped = inputSource.WasRocketPressed;
			model.input.dashStart = inputSource.DashStart;
			model.input.flipWasPressed = inputSource.WasFlipPressed;
		}

        /// <summary>
        /// The cap runs after the state machine's physics step so it limits the final velocity of
        /// the step.
        /// </summary>
        void FixedUpdate()
        {
			if (model.mode == PlayerMode.Ghost)
				return;

			ApplyThrustForces();
			model.FixedUpdate();
			CapMaxSpeeds();
		}

		/// <summary>
		/// Dashes are never capped. Otherwise the horizontal cap is scaled by the boost multiplier,
		/// 0.75 on the ground, 1.5 while rocketing and the coin bonus. Example: HzMaxSpeed 0.5 with
		/// a boost value of 1.2 gives 0.6; grounded gives 0.45; coin level 2 multiplies by 1.06 for
		/// 0.477.
		/// </summary>
		internal void CapMaxSpeeds()
		{
			if (model.IsDashing)
				return;
			
			var newV = Rigidbody.velocity;
			var hzCap = thrusterProps.HzMaxSpeed;
			var vtCapUp = thrusterProps.VtMaxSpeedUp;
			// Dead players may fall 1.5 times faster than living ones.
			var vtCapDown = thrusterProps.VtMaxSpeedDown * (model.IsAlive ? 1 : 1.5f);
			var hzBoostValues = thrusterProps.hzJumpBoostValues;
			var vtBoostsValues =thrusterProps.vtJumpBoostValues;
			
			// A boost index past the end of the array leaves the horizontal cap unscaled.
			if (model.currentHzBoost < hzBoostValues.Length)
				hzCap *= hzBoostValues[model.currentHzBoost];
			
			if (model.IsGrounded)
				hzCap *= .75f;

			if (model.CurrentState == PlayerStateType.Drop)
			{
				vtCapDown = thrusterProps.maxDropSpeed;
			}
			if (model.CurrentState == PlayerStateType.Rocket)
			{
				vtCapUp = thrusterProps.maxRocketSpeed;
				hzCap *= 1.5f;
			}

			if(model.CurrentCoinBonus > 0)
			{
				var speedBonus = 1+ (0.03f * model.CurrentCoinBonus);
				// The coin bonus adds 3% per level, except level 3, which gives 15% instead of 9%.
				if (model.CurrentCoinBonus==3) speedBonus = 1.15f;

				hzCap *= speedBonus;
				vtCapUp *= speedBonus;
				vtCapDown *= speedBonus;
			}

			newV.x = newV.x > 0 ? Mathf.Min(newV.x, hzCap) : Mathf.Max(newV.x, -hzCap);
			newV.y = newV.y > 0 ? Mathf.Min(newV.y, vtCapUp) : Mathf.Max(newV.y, -vtCapDown);
			Rigidbody.velocity = newV;
		}

		private void ApplyThrustForces()
		{
			// Thrust is scaled by the smoothed frame time relative to 0.01 s: a time of 0.02
			// doubles the force and 0.005 halves it.
			var dT = Time.smoothDeltaTime / 0.01f;
			

			//Jump is pressed;
			if (model.CurrentState == PlayerStateType.Normal || model.IsGlobbedUp)
			{
				if (model.input.jumpIsDown)
				{
					Rigidbody.AddForce(Vector2.up * thrusterProps.VtThrust * dT);
				}
			}

			// Sideways thrust applies only above a 0.2 stick threshold. Below it, horizontal speed
			// decays by 5% per call and the horizontal boost resets. Dropping cuts thrust to half
			// on the ground and three quarters in the air.
			if (	model.CurrentState == PlayerStateType.Normal || 
					model.CurrentState == PlayerStateType.Rocket ||
					model.CurrentState == PlayerStateType.Drop || 
					model.IsGlobbedUp)
			{
				const float threshold = 0.2f;
				float hzThrust = thrusterProps.HzThrust;

				if (model.CurrentState == PlayerStateType.Drop)
				{
					hzThrust *= model.IsGrounded == true ? .5f : .75f;
				}
				//left or right
				if (Mathf.Abs(model.input.hAxis) > threshold)
				{
					Rigidbody.AddForce(Vector2.right * hzThrust * model.input.hAxis * dT);
				}
				else
				{
					var v = Rigidbody.velocity;
					v.x *= 0.95f;
					Rigidbody.velocity = v;
					model.currentHzBoost = 0;
				}
			}
		}

    }
}
