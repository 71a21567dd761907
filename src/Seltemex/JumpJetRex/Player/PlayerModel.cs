/*
 * Keeps one player's gameplay state and derives the predicates the rest of the player code
 * queries. The constructor picks a starting skin and creates the finite state machine, registering
 * one instance of each player state with it. Update drives the machine and then the coin-combo
 * timer; FixedUpdate forwards to the machine's physics step. Most IsX/CanX properties read
 * CurrentState, which a non-NULL ghostState overrides. State changes should go through ChangeState
 * so prevState stays accurate and ghost players are left alone.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex.Player
{
	[System.Serializable]
	public class PlayerModel 
	{
		private PlayerScript p;	
		private tk2dSpriteAnimator animator;
		//properties
		private PlayerThrusterProps thrust;
		public int bonusCoinCount = 0;
		/// <summary>
		/// Paired with thrust.jumpCooldown in CanJump: a jump is allowed only once Time.time passes
		/// this value plus the cooldown.
		/// </summary>
		internal float lastJumpTime = 0;
		public int currentHzBoost = 0;
		public int currentVtBoost = 0;
		internal float maxComboStartTime=0f;
		/// <summary>
		/// float.MaxValue means no combo timer is running; Update ends the combo once
		/// GameManager.Time passes this value.
		/// </summary>
		internal float comboEndTime= float.MaxValue;
		//input
		internal PlayerInputState prevInput;
		internal PlayerInputState input;
		public bool isFacingWall = false;
		public bool isTouchingCeiling = false;
		public bool isChargingJump=false;
		bool isGrounded=false;
		public int health=1;
		/// <summary>
		/// A value of -1 or anything already past means no hit cooldown; IsCoolingFromHit is true
		/// only while Time.time is below a positive value.
		/// </summary>
		public float endCoolDownTime=-1;
		//State Machine
		public FiniteStateMachine<PlayerScript, PlayerStateType> stateMachine;
		public PlayerWarpInState warpInState;
		public PlayerStasisState stasisState;
		public PlayerNormalState normalState;
		public PlayerDeadState deadState;
		public WalkingDeadState walkingDeadState;
		public PlayerWarpOutState warpOutState;
		public PlayerDashState dashState;
		public PlayerDropState dropState;
		public PlayerRocketState rocketState;
		public PlayerDisabledState disabledState;
		public PlayerChillinState chillinState;
		public PlayerFlipState flipState;
		// skins
		public bool disableDashCancel;
		public bool isInvincible;
		public PlayerSkin skin;
		public PlayerMode mode;
		//state
		public RexHeads.State currentHeadState;
		public string currentAnimation;
		public int playerIndex=1;
		public bool enableRexocide=false;
		public PlayerStateType prevState=PlayerStateType.NULL;
		/// <summary>
		/// When not NULL, this replaces the machine's own state in CurrentState, so every
		/// state-based predicate reports it instead.
		/// </summary>
		public PlayerStateType ghostState=PlayerStateType.NULL;
		public bool wasSkinSet;
		public 	SavedSkins savedSkins;
		public 	ShopInventory purchases;

		public PlayerModel(PlayerScript player) 
		{
			this.p = player;
			//shortcuts
			animator = player.animator;
			thrust = player.thrusterProps;

			// With an AppManager present, the player starts from a clone of the default player-one
			// skin; otherwise from an empty PlayerSkin.
			if (AppManager.Instance)
            {
				this.skin = AppManager.DefaultSkins.player1.SkinData.Clone();
			}
            else
            {
				this.skin = new PlayerSkin();
            }
			// states
			stateMachine = new FiniteStateMachine<PlayerScript, PlayerStateType>(p);
			warpInState = new PlayerWarpInState();
			stateMachine.Register(warpInState);
			warpOutState = new PlayerWarpOutState();
			stateMachine.Register(warpOutState);
			stasisState = new PlayerStasisState();
			stateMachine.Register(stasisState);
			normalState = new PlayerNormalState();
			stateMachine.Register(normalState);
			deadState = new PlayerDeadState();
			stateMachine.Register(deadState);
			walkingDeadState = new WalkingDeadState();
			stateMachine.Register(walkingDeadState);
			dashState = new PlayerDashState();
			stateMachine.Register(dashState);
			rocketState = new PlayerRocketState();
			stateMachine.Register(rocketState);
			dropState = new PlayerDropState();
			stateMachine.Register(dropState);
			flipState = new PlayerFlipState();
			stateMachine.Register(flipState);
			disabledState = new PlayerDisabledState();
			stateMachine.Register(disabledState);
			chillinState = new PlayerChillinState();
			stateMachine.Register(chillinState);
		}

		internal bool IsGrounded
		{
			get { return isGrounded; }
			// Landing clears both horizontal and vertical boost levels, so boosts only build up
			// between ground contacts.
			set
			{
				isGrounded = value;
				if(value)
                {
					currentHzBoost = currentVtBoost = 0;
                }
				
			}
		}


        /// <summary>
        /// The state machine runs before the combo check. A combo ends when its time runs out or
        /// the player warps out. Only a combo at bonus level 3 is reported, with its length:
        /// comboEndTime 12 and maxComboStartTime 9 report 3 seconds.
        /// </summary>
        public void Update()
        {
			stateMachine.Update();
			// combo meter effects
			
			if ((GameManager.Time > comboEndTime) || (CurrentState == PlayerStateType.WarpOut))
			{
				//max combo!
				if (this.CurrentCoinBonus == 3)
                {
					Stats.MaxComboEnded(comboEndTime - maxComboStartTime);
                }
				comboEndTime = float.MaxValue;

				this.bonusCoinCount = 0;
			}

		}
        public void FixedUpdate()
        {
			stateMachine.FixedUpdate();
        }


        #region Convenience Helper Methods
        public bool  IsJumping
        {
            get
            {
				// Works from the animator's current clip name, so it is true only while one of the
				// three jump clips is playing.
				return (animator.CurrentClip.name == RexAnims.Jump ||
				 animator.CurrentClip.name == RexAnims.JumpHz ||
				 animator.CurrentClip.name == RexAnims.JumpHzFast);
            }
        }
        public PlayerStateType CurrentState
		{
			// Priority is ghostState, then the machine's current state's Id, then NULL when the
			// machine has no state yet.
			get { return ghostState != PlayerStateType.NULL? ghostState :stateMachine.CurrentState == null? PlayerStateType.NULL : stateMachine.CurrentState.Id; }
		}

		public bool IsCoolingFromHit
		{
			get
			{
				return (endCoolDownTime > 0 && endCoolDownTime > Time.time);
			}
		}

		public bool IsRocketing
		{
			get{ return CurrentState == PlayerStateType.Rocket; }
		}
		public bool IsDashing
		{
			get { return CurrentState == PlayerStateType.Dash; }
		}
		public bool IsFlipping
		{
			get { return CurrentState == PlayerStateType.Flip; }
		}
		public bool IsDropping
		{
			get { return CurrentState == PlayerStateType.Drop; }
		}
		/// <summary>
		/// Dashing needs one of four active states, no wall ahead, and Time.time past the dash
		/// state's cooldown end.
		/// </summary>
		public bool CanDash
		{
			get
			{
				return( (CurrentState == PlayerStateType.Normal || CurrentState == PlayerStateType.Stasis || 
					CurrentState == PlayerStateType.Drop || CurrentState == PlayerStateType.Rocket) && 
					(!isFacingWall && Time.time > dashState.dashCooldownEnd 
					));
			}
		}
		public bool IsGhost
		{
			get { return mode == PlayerMode.Ghost; }
		}
		public bool IsGlobbedUp
		{
			get { return deadState.isGlobbedUp;}
		}
		public bool IsAlive
		{
			get { return CurrentState != PlayerStateType.Dead; }
		}
		public bool IsInStasis
		{
			get{ return CurrentState == PlayerStateType.Stasis; }
		}
		public bool IsWarping
		{
			get { return CurrentState == PlayerStateType.WarpIn || CurrentState == PlayerStateType.WarpOut; }
		}
		public bool IsFast
		{
			// True once the horizontal boost reaches the highest index both boost arrays share;
			// with arrays of 4 and 5 entries that is boost 3.
			get{ return currentHzBoost >= thrust.MaxJumpBoost; }
		}
		public bool CanJump { get { return (Time.time > lastJumpTime + thrust.jumpCooldown); } }
		/// <summary>
		/// Returns false after the game is finished and for zombies. Otherwise only the Normal,
		/// Dash, Drop and Rocket states can be hit, and only while inputs are enabled.
		/// </summary>
		public bool CanBeHit(GameObject hitter = null)
		{
			if(GameManager.instance && GameManager.instance.isGameFinished)
				return false;
				
			if (IsZombie)
				return false;
			
			return (CurrentState == PlayerStateType.Normal ||
				CurrentState == PlayerStateType.Dash ||
				CurrentState == PlayerStateType.Drop ||
				CurrentState == PlayerStateType.Rocket)
				&& !p.DisableInputs && IsAlive; 
		}
		public int CurrentBoost
		{
			get { return Mathf.Max(currentHzBoost, currentVtBoost); }
		}
		public int CurrentCoinBonus
		{
			get {
				// The thresholds are strict and need at least three entries. With {5,10,20}, 5
				// coins give 0, 6 give 1, 11 give 2 and 21 give 3.
				if (bonusCoinCount > p.coinsPerBonusLevel[2])  return 3;
				if (bonusCoinCount > p.coinsPerBonusLevel[1]) return 2;
				if (bonusCoinCount > p.coinsPerBonusLevel[0]) return 1;
				return 0;
			}
		}
		public string CurrentAnimation
		{
			get { return p.animator
			.CurrentClip.name; }
		}
        public bool IsZombie
        {
            get
            {
				return mode == PlayerMode.Zombie ||
				 CurrentState == PlayerStateType.WalkingDead;
            }
        }
		#endregion
		//state changewrapper
		internal void ChangeState(PlayerStateType newState)
        {
			// Ghost players never change state through this wrapper.
			if (p.model.IsGhost) return;

			// prevState is only overwritten on a real change, so re-entering the current state
			// keeps the earlier previous state.
			if (newState != this.CurrentState)
			{
				prevState = this.CurrentState;
			}
			stateMachine.ChangeState(newState);

        }
    }

}
