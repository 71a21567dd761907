using UnityEngine;
using System.Collections;
using Seltemex.Libs;
using Seltemex.JumpJetRex;

namespace Seltemex.JumpJetRex.Player
{
    /// <summary>
    /// Gameplay API over a PlayerScript: caches its components at construction and routes state
    /// changes through SetState so lock and duplicate checks always apply.
    /// </summary>
    public class PlayerApi
    {
		PlayerScript player;
        PlayerModel model;
        PlayerActions actions;
        PlayerThrusterProps thrust;

		// Fast references
		tk2dSpriteAnimator animator;
        tk2dSprite headSprite;
		Rigidbody2D rigidbody2D;
		Transform transform;
	    GameObject corpseContainer;

	    public PlayerApi(PlayerScript player)
        {
            this.player = player;
            actions = player.actions;
			animator = player.animator;
			headSprite = player.headSprite;
			transform = player.transform;
			corpseContainer = player.corpseContainer;
			rigidbody2D = player.Rigidbody;
            thrust = player.thrusterProps;
			model = player.model;
		}

        /////////////////////////////////////
        // Boosts
        /////////////////////////////////////

		/// <summary>
		/// Gets or sets the current horizontal boost.
		/// </summary>
		public int CurrentHzBoost
		{
			get
			{
				return model.currentHzBoost;
			}
			set
			{
				model.currentHzBoost = value;
			}
		}

		/// <summary>
		/// Gets or sets the current vertical boost.
		/// </summary>
		public int CurrentVtBoost
		{
			get
			{
				return model.currentVtBoost;
			}
			set
			{
				model.currentVtBoost = value;
			}
		}

        // Sets normal mode
        internal void Chill()
        {
            model.ChangeState(PlayerStateType.Chillin);
        }

        /////////////////////////////////////
        // SET METHODS (FOR PUBLIC API)  
        /////////////////////////////////////
        public void Rocket()
        {
            SetState(PlayerStateType.Rocket);
        }

        public void Drop()
        {
            SetState(PlayerStateType.Drop);
        }

        public void Flip()
        {
            SetState(PlayerStateType.Flip);
        }

		public void Disable(bool value = true)
		{
			// Passing false returns the player to Chillin, not to whatever state was active before
			// disabling.
			var state = value ? PlayerStateType.Disabled : PlayerStateType.Chillin;
			SetState(state);
	    }

        public void Dash(PlayerDashDir dir)
        {
            // Dash requests are dropped silently while the model says dashing is unavailable; the
            // direction is written only when the dash will be attempted.
            if (!model.CanDash)
            {
                return;
            }
            model.dashState.direction = dir;
            SetState(PlayerStateType.Dash);
        }

        public void Idle()
        {
            // Chosen once at call time, so a later change to the fast flag does not switch a
            // running idle clip.
            var idleState = model.IsFast ? RexAnims.IdleFast : RexAnims.Idle;
            PlayAnimation(idleState);
        }


		/// <summary>
		/// Api wrapper for state machine's ChangeState method
		/// Exposed because we don't want classes to have direct access to SM
		/// This will validate the state change request
        /// </summary>
        public void SetState(PlayerStateType newState, bool force = false)
        {
            // Check to see if the state machine is locked
            if (model.stateMachine.CurrentState != null) {

                // A locked state blocks every change unless forced; forcing also clears the lock
                // so the state being left does not keep it.
                if (model.stateMachine.CurrentState.isLocked && !force)
                    return;

                if (force) {
                    model.stateMachine.CurrentState.isLocked = false;
                }
            }

            // Re-entering the current state is ignored unless forced, so a forced call re-runs the
            // state's entry even when the state is unchanged.
            if (model.CurrentState == newState && !force) {
                return;
            }

            model.ChangeState(newState);

        }

        internal void EnableZombieMode(bool value)
        {
			model.mode = value ? PlayerMode.Zombie : PlayerMode.Normal;
		    var colour = Color.white;
            if (value)
            {
                // Grey at 0.8 alpha marks a zombie; switching back restores plain white, which
                // overwrites any other tint on body and head.
                colour = new Color(0.5f, 0.5f, 0.5f, 0.8f);
            }

            player.bodySprite.color = player.headSprite.color = colour;
        }

        /// <summary>
        /// Enable ghost mode - disables collisions
        /// </summary>
        public void EnableGhostMode()
        {
			// Collisions are switched off and the body made kinematic, so a ghost neither touches
			// hazards nor falls; nothing here turns them back on.
			model.mode = PlayerMode.Ghost;

            // Disable all colliders
            var colliders = player.gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var col in colliders)
            {
                col.enabled = false;
            }

            // Set kinematic
            player.Rigidbody.isKinematic = true;
            Alpha = 0.65f;

            // Set all child sprites (including head and boots)
            var sprites = player.GetComponentsInChildren<tk2dSprite>();
            foreach (var sprite in sprites)
            {
                // Each call lowers sorting order by another 10, so calling this twice pushes
                // sprites further back.
                sprite.SortingOrder -= 10;
            }

            // Set alpha for particle systems too!
            var particles = player.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
            {
                // Only the particle start colour is changed, so particles already emitted keep
                // their old alpha.
                particle.startColor = new Color(particle.startColor.r, particle.startColor.g, particle.startColor.b, 0.5f);
            }
        }

        /// <summary>
        /// Gets or sets the alpha.
        /// </summary>
        /// <value>The alpha.</value>
        public float Alpha
        {
            get
            {
                // Read from the head sprite only, on the assumption every sprite shares the alpha
                // written by the setter.
                return player.headSprite.color.a;
            }
            set
            {
				// Clamped to 0..1; every non-HUD sprite is reset to white, so any tint such as
				// zombie grey is lost when alpha is set.
				value = Mathf.Clamp(value, 0f, 1f);
                var sprites = player.GetComponentsInChildren<tk2dSprite>();
                foreach (var sprite in sprites)
                {
					// Don't change color of HUD :)
					var isHud = sprite.GetComponentInParent<PlayerHealthGuiScript>();
					if (isHud)
					{
						continue;
					}
                    sprite.color = new Color(1f, 1f, 1f, value);
                }
            }
        }

        public void PlayAnimation(string animation, bool allowInterrupt = false, int interrupFrame = 0)
        {
            // Restarting only happens when the requested clip is already playing; otherwise the
            // clip plays normally and interrupFrame is ignored.
            if (allowInterrupt && animation == animator.CurrentClip.name)
            {
                animator.Stop();
                animator.PlayFromFrame(interrupFrame);
            }
            else
            {
                animator.Play(animation);
            }

            // The model records the clip the animator actually reports, which the head sprite
            // update then follows.
            model.currentAnimation = animator.CurrentClip.name;
            player.UpdateHeadSprite();
        }

        public void Jump(float jumpPower = 1)
        {
            // A rejected jump leaves jumpWasTapped set, so the press can still be consumed later.
            if (!model.CanJump)
            {
                return;
            }

            // Recorded before dispatching jumpActivated so listeners see the new jump time.
            model.lastJumpTime = Time.time;
            player.Dispatch(actions.jumpActivated, player);

            // Consume this buttonpress
            model.input.jumpWasTapped = false;

            // Add some extra boost during a jump!
            // Basses the boosts on the direction we are currently heading (based on analog stick)
            if (Mathf.Abs(model.input.hAxis) >= 0.65)
            {
                CurrentHzBoost = System.Math.Min(thrust.MaxJumpBoost, CurrentHzBoost + 1);
                CurrentVtBoost = System.Math.Max(CurrentVtBoost - 1, 0);
            }
            else if (Mathf.Abs(model.input.hAxis) < 0.25)
            {
                CurrentHzBoost = System.Math.Max(CurrentHzBoost - 1, 0);
                CurrentVtBoost = System.Math.Min(thrust.MaxJumpBoost, CurrentVtBoost + 1);
            }


				// NOTE: This variable is overloaded. When you start a normal jump, you play a 
				// longer animation, and then return back to idle.  However, if you hit FAST while 
				// jumping, we don't change animations for the horizontal jump, rather - we just
				// fire the jetpack at the initial 1st frame of jump. To do that, we pass "true"
				// as the allowInterrupt value.
            if (!model.IsGlobbedUp)
            {
                if (model.IsFast)
                {
                    PlayAnimation(RexAnims.JumpHzFast, true);
                }
                else if (Mathf.Abs(model.input.hAxis) < 0.1f)
                {
                    // Skips restarting the plain jump while it is already on frame 1, avoiding a
                    // visible restart on repeated taps.
                    if (player.animator.CurrentFrame != 1)
                    {
                        PlayAnimation(RexAnims.Jump, true);
                    }
                }
                else
                {
                    PlayAnimation(RexAnims.JumpHz, true);
                }

                // Replaces any previous completion handler, so the jump clip always ends in Idle.
                animator.AnimationCompleted = OnJumpCompleted;
            }

			// Thrust runs as a coroutine on the PlayerScript, so it stops if that object is
			// disabled.
			player.StartCoroutine(_FireJumpjets(jumpPower));
        }

        internal void OnJumpCompleted(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
        {
            Idle();
        }

		IEnumerator _FireJumpjets(float jumpPower, bool delayJump = false)
        {
            if (delayJump)
            {
                yield return new WaitForSeconds(0.1f);
            }
            var vel = rigidbody2D.velocity;

            // If we're going down, don't keep velocity.y
            if (vel.y < 0)
            {
                // Downward speed is cancelled but upward speed is kept until the thrust below
                // overwrites it.
                vel.y = 0;
            }

            rigidbody2D.velocity = vel;

			var thrusters = player.thrusterProps;
			var thrust = (thrusters.JumpThrust * jumpPower);
            // CurrentVtBoost indexes vtJumpBoostValues directly, so it must stay below that
            // array's length; Jump caps it at MaxJumpBoost.
            thrust *= thrusters.vtJumpBoostValues[CurrentVtBoost];

			// Vertical velocity is set, not added: e.g. JumpThrust 10, jumpPower 0.5, multiplier
			// 1.2 gives exactly 6 upward.
			rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, thrust);

			Sounds.Play(Sounds.Fx_Thrust, 1f, 0f, Random.Range(0.8f, 1.2f));

            Stats.Jump();

			// Possibly instantiate a ground puff
			if (model.IsGrounded)
			{
                JumpPoof();
			}

			// The jet shot fires 0.05 s after the thrust, below the already rising player.
			yield return new WaitForSeconds(0.05f);

			 FireJetshot(false);
        }

        internal void JumpPoof(float offset = 0.05f)
        {
            if (model.IsZombie)
            {
                return;
            }
            // Pos is half world unit above the snapped position
            var pos = player.SnappedPosition;
            // Offset is subtracted, so the puff sits below the snapped position; default 0.05.
            var poofPos = new Vector2(pos.x, pos.y - offset);
            player.Instantiate(player.prefabs.poofPrefab, poofPos, Quaternion.identity);
        }

        internal void FireJetshot(bool isProjectile, bool horizontalShot = false)
        {
            if (model.IsZombie)
            {
                return;
            }
            var pos = player.collisionScript.groundChecker.transform.position;
            if (horizontalShot)
            {
                pos = player.shotSpawnPosition.transform.position;
            }
            var thrusters = player.thrusterProps;
			var speed = thrusters.JetshotSpeed;
            if (isProjectile)
            {
                // Projectile shots move five times faster; vertical shots then move at a further
                // 1.5x.
                speed *= 5f;
            }
            var shotPrefab = isProjectile ? player.prefabs.JetshotProjectilePrefab : player.prefabs.JetshotPrefab;
            
            var shotInstance = player.Instantiate(shotPrefab, pos, Quaternion.identity);
            // Shots take the player's current alpha, so ghost and faded players fire faded shots.
            shotInstance.GetComponentInParent<JetshotScript>().Alpha = Alpha;
            if (!horizontalShot)
            {
                shotInstance.localScale *= 0.75f;
            }

            var shot = shotInstance.GetComponent<JetshotScript>();
            shot.SetOwner(player);
            // Shots can hit players only when rexocide is on at firing time; a later toggle does
            // not affect shots already out.
            shot.canHitPlayer = model.enableRexocide;
            if (!horizontalShot)
            {
				shot.vel = new Vector2(0, -speed * 1.5f);
            }
            else
            {
                if (player.IsFacingRight)
                {
                    // Facing right gives negative speed and a -90 degree rotation, so horizontal
                    // shots leave opposite to the facing direction.
                    speed *= -1;
                }
                shot.vel = new Vector2(speed, 0);
                var dir = player.IsFacingRight ? -90 : 90;
                shotInstance.transform.eulerAngles = new Vector3(0,0,dir);
            }
            shot.isProjectile = isProjectile;
			shot.lifetime = player.thrusterProps.JetshotLifetime;
            if (horizontalShot)
            {
                // Horizontal shots last twice the configured jetshot lifetime.
                shot.lifetime = shot.lifetime * 2;
            }
        }

        public void FaceControllerDirection()
        {
            if ((model.input.hAxis < -0.25f && player.IsFacingRight) || (model.input.hAxis > 0.25f && !player.IsFacingRight))
            {
                player.FlipX();
            }
        }
			
		public void WarpOut(System.Action<PlayerScript> callback = null)
        {

		    if (callback != null)
		    {
				// The callback is added and never removed here, so repeated calls with the same
				// callback register it again.
				actions.warpOutCompleted += callback;
		    }
            // Forced so warping out overrides locked states and repeats even if already warping
            // out.
            SetState(PlayerStateType.WarpOut, true);
		}

        public void DropCorpse(PlayerHitType type = PlayerHitType.Fire)
        {
            var corpsePrefab = type == PlayerHitType.Glob ? player.prefabs.corpseGlob : player.prefabs.corpsePrefab;
            var corpseTransform = player.Instantiate(corpsePrefab, player.SnappedPosition, Quaternion.identity);
            // Snapped down onto the tile below with a 0.37 offset so the corpse rests on the
            // ground.
            GameTileMaps.SnapToTile(corpseTransform, Direction.Down, 0.37f);

            // Apply the player material and pallette
            var sprite = corpseTransform.GetComponentInChildren<tk2dSprite>();
            var render = corpseTransform.GetComponentInChildren<Renderer>();
            if (sprite && render)
            {
                render.material = player.material;
                // Per-instance material keeps this player's palette from bleeding into other
                // sprites sharing the material.
                sprite.disableSharedMaterials = true;
            }

            if (type != PlayerHitType.Glob)
            {
                // Glob deaths are not counted as dropped corpses.
                Stats.DropCorpse();
            }
        }

		/// <summary>
		/// Warps the player... duh. Overloaded air.
		/// </summary>
		public void WarpToPosition()
		{
			WarpToPosition(transform.position);
		}

		public void WarpToPosition(Vector2 pos)
		{
			WarpToPosition(pos, 0f);
		}

		public void WarpToPosition(Vector2 pos, float delay)
		{
            model.warpInState.spawnDelay = delay;
            model.warpInState.warpEndPos = pos;
            // Forced so a warp-in restarts even from a locked state or mid warp-in; delay and end
            // position must be set first.
            SetState(PlayerStateType.WarpIn, true);
		}

		public void SetVisible(bool value)
		{
			// Compares with the body renderer only; the head and boot particles are assumed to
			// match it.
			if(animator.GetComponent<Renderer>().enabled == value)
			{
				return;
			}
			animator.GetComponent<Renderer>().enabled = value;
			headSprite.GetComponent<Renderer>().enabled = value;
			player.bootParticles.gameObject.SetActive(value);
		}

        /// <summary>
        /// Hits the player.  Returns true if this resulted in a player death.
        /// </summary>
        public bool HitPlayer(PlayerHitType hitType = PlayerHitType.Normal, GameObject hitter = null)
        {

            if (AppManager.DebugOptions.invinciblePlayer)
            {
                return false;
            }

			if (model.isInvincible)
			{
				return false;
			}
			// During the 0.8 s cooldown after a hit, further hits are ignored entirely.
			if (model.IsCoolingFromHit)
			{
				return false;
			}

            if (GameManager.instance)
            {
                var bonusRoom = GameManager.instance.activeBonusRoom;
                // We are in bonus room
                if (bonusRoom != null)
                {
                    // In a bonus room the room handles the death and health is never reduced;
                    // false is returned even though the player was killed.
                    bonusRoom.PlayerKilled(player);
                    return false;
                }
            }

			model.health--;
			// Easy difficulty starts at health 2, so the first hit there only flashes the player.
			if (model.health <= 0)
			{
                // Not a coop mode - Just die
                if (!GameManager.IsCoop)
			    {
                    Die(hitType, hitter);
                }
                // Gameover - see what happens with our brethren
                else
                {
                    // Check to see if all players are now zombies, if so, kill all the zombies!
                    if (AppManager.Players.NumZombies >= AppManager.Players.NumPlayersAlive - 1)
                    {
                        // Zombie bro!
                        foreach (var player in AppManager.Players.instances)
                        {
                            // The loop variable shadows the field named player, so this refers to
                            // each listed instance.
                            if (player.model.IsZombie)
                            {
                                player.api.Die(PlayerHitType.Normal);
                            }
                        }
                        // Director said to.. DIE
                        Die(hitType, hitter);
                    }
                    else
                    {
                        // Become a zombie
                        model.walkingDeadState.hitType = hitType;
                        // The hit type is stored before entering WalkingDead so that state can use
                        // it.
                        SetState(PlayerStateType.WalkingDead, false);
                    }

                }
					
				// True is returned both for real death and for turning zombie.
				return true;
			}

			player.flasher.Flash(3, 0.05f);
			// Sets the hit cooldown end that IsCoolingFromHit is expected to read.
			model.endCoolDownTime = Time.time + 0.8f;

            if(hitType == PlayerHitType.Electric || hitType == PlayerHitType.Fire)
    	    {
                Sounds.Play(Sounds.Fx_DeathLaser, 1f, 0f, 1f);
            }
            else
            {
                Sounds.Play(Sounds.Fx_Impact0, 1.5f, 0f, 1.5f);
            }

			return false;
		}

        private void Die(PlayerHitType hitType, GameObject hitter = null)
        {
            // Hit type and source are written before the state change so the Dead state can read
            // them on entry.
            model.deadState.hitType = hitType;
            model.deadState.hitSource = hitter;
            // Fade state might make us not be instantly dead.
            SetState(PlayerStateType.Dead);

        }

		public void EnableDashColliders(bool value)
		{
			if(!player.bodyColliders)
			{
				return;
			}
			// Dash and body colliders are exclusive: turning one set on turns the other off.
			player.bodyColliders.gameObject.SetActive(!value);
			player.dashColliders.gameObject.SetActive(value);
		}

		public void EnableDropColliders(bool value)
		{
			if (!player.dropColliders)
			{
				return;
			}
			player.dropColliders.gameObject.SetActive(value);
		}

		public void EnableFlipColliders(bool value)
		{
			if (!player.flipColliders)
			{
				return;
			}
			player.flipColliders.gameObject.SetActive(value);
		}

        public void EnableRocketColliders(bool value)
        {
            if (!player.rocketColliders)
            {
                return;
            }
            player.rocketColliders.gameObject.SetActive(value);
        }

        internal void ResetBoosts()
        {
            CurrentHzBoost = 0;
            CurrentVtBoost = 0;
        }

        /// <summary>
        /// Resets the input state. Useful if we just performed a "GetButtonDown" and don't want it to "stick" in
        /// certain states (sometimes a press can happen while the player is paused on the end-of-level screen)
        /// </summary>
        public void ResetInputState()
        {
            model.input.Reset();
        }

        /// <summary>
        /// Checks for external button events delegated to this controller. Called from state machine possibly before
        /// or after a state transition is initiated (ie - pressing jump while dashing or whatever)
        /// </summary>
        internal bool CheckButtonsPressed()
        {
            // Drop = Down
            if (model.input.dropWasTapped)
            {
                // Drop is checked separately from the else-if chain below, so a drop and one other
                // action can both start in one call.
                if (model.CurrentState != PlayerStateType.Drop)
                {
                    Drop();
                }
            }
            // Flip = Left or Right
            if (model.input.flipWasPressed && model.CurrentState != PlayerStateType.Flip)
            {
                Flip();
            }
            // Rocket = UP
            else if (model.input.rocketWasTapped && model.CurrentState != PlayerStateType.Rocket)
            {
                Rocket();
            }
            // Normal jump 
            else if (model.input.jumpWasTapped && model.CurrentState != PlayerStateType.Normal)
            {
                // Normal must be entered before Jump so the jump runs under the normal state.
                SetState(PlayerStateType.Normal);
                Jump();
            }
            // Dash (anytime)
            else if (model.input.dashStart)
            {
                // Allow a cancel of dash if we are already dashing (and not preventing cancel)
                if (model.CurrentState == PlayerStateType.Dash && !model.disableDashCancel)
                {
                    SetState(PlayerStateType.Normal);
                }
                else
                {
                    Dash(PlayerDashDir.Directional);
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        internal void RingBoost()
        {
            model.currentHzBoost = player.thrusterProps.MaxJumpBoost;

            if (model.IsDashing)
            {
                model.dashState.Boost();
            }
        }

        public void CollectCoin()
        {
            // Each coin pushes the combo deadline out by coinBonusDuration from now.
            model.comboEndTime = GameManager.Time + player.coinBonusDuration;

            var lastCoinBonus = model.CurrentCoinBonus;
            model.bonusCoinCount += 1;

            // Just entered bonus mode? Start recording!
            if (model.CurrentCoinBonus == 3 && lastCoinBonus == 2)
            {
                model.maxComboStartTime = GameManager.Time;
                Stats.MaxComboStarted();
            }
        }

        public void ExitDash()
        {
            if (model.CurrentState == PlayerStateType.Dash)
            {
                SetState(PlayerStateType.Normal);
            }
        }

        internal void ExitStasis()
        {
            // Uses a half-power jump after refreshing inputs so the exit is not driven by stale
            // input.
            SetState(PlayerStateType.Normal);
            player.UpdateLocalInputs();
            player.api.Jump(0.5f);

        }

        /// <summary>
        /// Cycle to next head.
        /// </summary>
        public void NextHead(int dir)
        {

            var headList = model.purchases.heads;

            var currHead = model.skin.head;

            // Increment by dir
            var index = headList.IndexOf(currHead);
            index += dir;

            if (index > (headList.Count - 1))
            {
                index = 0;
            }
            else if (index < 0)
            {
                index = headList.Count - 1;
            }
            // An empty list throws here.
            model.skin.head = headList[index];
        }

        /// <summary>
        /// Cycle to next body skin.
        /// </summary>
        public void NextBody(int dir)
        {

            var currBody = model.skin.body;

            var bodyList = model.purchases.bodies;

            // Increment by dir
            var index = bodyList.IndexOf(currBody);
            index += dir;

            if (index > (bodyList.Count - 1))
            {
                index = 0;
            }
            else if (index < 0)
            {
                index = bodyList.Count - 1;
            }

            model.skin.body = bodyList[index];
            player.api.RefreshSwapTexture();
        }

        /// <summary>
        /// Cycle to next boot skin.
        /// </summary>
        public void NextBoot(int dir)
        {
            var bootsList = model.purchases.boots;

            var index = bootsList.IndexOf(model.skin.boots);

            // Increment by dir
            index += dir;

            if (index > (bootsList.Count - 1))
            {

                index = 0;
            }
            else if (index < 0)
            {
                index = bootsList.Count - 1;
            }
            model.skin.boots = bootsList[index];
            player.api.RefreshSwapTexture();
        }

        /// <summary>
        /// Cycle to next jet skin.
        /// </summary>
        public void NextJets(int dir)
        {
            var jetsList = model.purchases.jets;

            var index = jetsList.IndexOf(model.skin.jets);
            // Increment by dir
            index += dir;

            if (index > (jetsList.Count - 1))
            {

                index = 0;
            }
            else if (index < 0)
            {
                index = jetsList.Count - 1;
            }

            // Unlike head, body and boots, jets change goes through SetJetsPallette so boot
            // particles are recoloured too.
            player.api.SetJetsPallette(jetsList[index], true);

        }

        public void SetSkin(PlayerSkin skin)
        {
            model.wasSkinSet = true;
            model.skin = skin;
            // wasSkinSet is raised before anything else, marking the skin as explicitly chosen.
            SetPallettes(skin.body, skin.boots, skin.jets);
        }

        public void SetPallettes(BodyPalletteData body, ColorPalletteData boots, ColorPalletteData jets)
        {
            model.skin.body = body;
            model.skin.boots = boots;
            SetJetsPallette(jets);
            RefreshSwapTexture();
        }

        public void SetJetsPallette(ColorPalletteData value, bool autoUpdateTexture = false)
        {
            model.skin.jets = value;
            if(autoUpdateTexture)
            {
                RefreshSwapTexture();
            }
            // A null jets palette is stored but leaves boot particles on their previous colours.
            if (value != null)
            {
                player.bootParticles.ColorPallette = value;
            }
        }

        public void SetBootPallette(ColorPalletteData pallette, bool autoUpdateTexture = false)
        {
            model.skin.boots = pallette;
            if(autoUpdateTexture)
            {
                RefreshSwapTexture();
            }
        }

        public void SetBodyPallette(BodyPalletteData pallette, bool autoUpdateTexture = false)
        {
            model.skin.body = pallette;
            if(autoUpdateTexture)
            {
                RefreshSwapTexture();
            }
        }

        /// <summary>
        /// Updates the material texture of current configuration.
        /// </summary>
        public void RefreshSwapTexture()
        {
            var skin = model.skin;
            // Every part of the skin must be non-null here, since all four names are read.
            var texture = AppManager.Palettes.GetSwapTexture(skin.body.top.name, skin.body.bottom.name, skin.boots.name, skin.jets.name);
            UpdateMaterial(texture);
        }

        /// <summary>
        /// Updates the material texture based on parameter
        /// </summary>
        public void UpdateMaterial(Texture2D texture)
        {
            if (texture == null || player.material == null)
            {
                return;
            }

            // Already current
            if (texture == player.currentTexture)
            {
                return;
            }

            player.material.SetTexture("_PaletteTex", texture);
            player.currentTexture = texture;
        }

        /// <summary>
        /// Randomizes the skin. (debug only)
        /// </summary>
        public void RandomizeSkin()
        {
            // Get random head
            var headData = AppManager.SkinHeads[Random.Range(0, AppManager.SkinHeads.Count)];
            model.skin.head = headData.type;

            // Get random pallette
            var pals = AppManager.Palettes.palletteList;
            var boot = pals[Random.Range(0, pals.Length)];
            SetBootPallette(boot);

            var bodyTop = pals[Random.Range(0, pals.Length)];
            var bodyBottom = pals[Random.Range(0, pals.Length)];
            SetBodyPallette(new BodyPalletteData(bodyTop.name, bodyBottom.name));

            // Make jets match bodyTop
            SetJetsPallette(bodyTop);

            // Give the default outfit avaialble
            model.purchases.AddSkin(model.skin);

            // Update the texture
            RefreshSwapTexture();
        }

        /// <summary>
        /// Initializes the default skins that are availabe to the player. Dialogs players should make
        /// these available, call this before opening dialog.
        /// </summary>
        public void InitDefaultSkins()
        {
            // Debug only when no save data
            if (AppManager.CurrentSave == null)
            {
                return;
            }

            // The save's skin and purchase objects are shared with the model, so changes here
            // change the save data.
            var skins = model.savedSkins = AppManager.CurrentSave.Skins;
            var shop = model.purchases = AppManager.CurrentSave.Purchases;

            // Ensure that we have all the defaults
            if (skins.player1 == null)
            {
                skins.player1 = AppManager.DefaultSkins.player1.SkinData;
            }

            if (skins.player2 == null)
            {
                skins.player2 = AppManager.DefaultSkins.player2.SkinData;
            }

            if (skins.player3 == null)
            {
                skins.player3 = AppManager.DefaultSkins.player3.SkinData;
            }

            if (skins.player4 == null)
            {
                skins.player4 = AppManager.DefaultSkins.player4.SkinData;
            }

            // Purchase immediately, as it is debug
            shop.AddSkin(AppManager.DefaultSkins.player1.SkinData);
            shop.AddSkin(AppManager.DefaultSkins.player1b.SkinData);
            shop.AddSkin(AppManager.DefaultSkins.player2.SkinData);
            shop.AddSkin(AppManager.DefaultSkins.player3.SkinData);
            shop.AddSkin(AppManager.DefaultSkins.player4.SkinData);
            shop.AddJets(AppManager.Palettes.GetPallette(PalletteType.JetsWhite));
        }

        /// <summary>
        /// Loads assigned skin value for this player index from the current save file.
        /// </summary>
        public PlayerSkin LoadSkinForPlayer(int value)
        {
            if (AppManager.CurrentSave == null)
            {
                return model.skin;
            }
            var skins = model.savedSkins;
            var iap = model.purchases;
            var skin = skins.player1;
            // Indexes above 3 or below 0 fall back to player 1's skin.
            if (value == 1)
            {
                skin = skins.player2;
            }
            if (value == 2)
            {
                skin = skins.player3;
            }
            if (value == 3)
            {
                skin = skins.player4;
            }
            SetSkin(skin);
            return skin;
        }

		/// <summary>
		/// Zeros the velocity
		/// </summary>
        internal void ZeroVelocity()
		{
			player.Rigidbody.velocity = Vector2.zero;
		}

        /// <summary>
        /// Inits the physics layer for player configuration
        /// </summary>
        internal void InitPhysicsLayer()
        {
            // Each player gets its own layer offset by index plus one; co-op then moves the player
            // to the no-collision layer instead.
            player.SetLayer(GamePhysicsLayers.Player + (player.PlayerIndex + 1), true);
            if (AppManager.gameType == GameType.Coop)
            {
                player.SetLayer(GamePhysicsLayers.PlayerNoCollisions, true);
            }
        }

        /// <summary>
        /// Inits the default health
        /// </summary>
        public void InitHealth()
        {
            // Health 1 on any difficulty but Easy, and when there is no save.
            model.health = 1;
            if(AppManager.CurrentSave != null)
            {
                if (AppManager.CurrentSave.Difficulty == GameDifficulty.Easy)
                {
                    model.health = 2;
                }
            }
        }
    }
}
