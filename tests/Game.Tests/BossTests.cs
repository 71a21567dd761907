using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Boss1;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class BossTests : GameTest
	{
		[Fact]
		public void G17_BossFightShutsTheDoorWakesTheBossAndOpensItAfterTheKill()
		{
			BossFightManager fight = null;
			Boss1Script boss = null;
			var rex = Hazards.Play(LevelNames.Boss1, () => {
				boss = Bosses.Boss1(new Vector3(2, 0.3f, 0));
				fight = Bosses.Fight(boss);
			});
			Assert.True(boss.IsSleeping);

			EngineHost.TriggerEnter(fight.startCollider.GetComponent<Collider2D>(), rex.bodyColliders.GetComponent<Collider2D>());
			EngineHost.Run(3f);

			Assert.True(fight.rightDoor.gameObject.activeSelf);
			Assert.False(boss.IsSleeping);
			Assert.True(boss.IsElectrified);
			Assert.True(fight.healthBar.gameObject.activeSelf);

			// Once it stops being electric to attack, shots on its top knock it about until it falls.
			EngineHost.Run(3f);
			for (int i = 0; i < 400 && boss.health > 0; i++) {
				Bosses.Shoot(boss.topCollider, rex);
				EngineHost.Step(15);
			}
			EngineHost.Step(2);
			Assert.True(boss.health <= 0);
			Assert.Equal(0.01f, Time.timeScale);
			Assert.True(fight.rightDoor.gameObject.activeSelf);

			EngineHost.Run(105f);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(fight.rightDoor.gameObject.activeSelf);
		}

		[Fact]
		public void G18_RobotTakesTopHitsOnlyWhenNotElectricAndDiesOnce()
		{
			BossFightManager fight = null;
			Boss1Script boss = null;
			var rex = Hazards.Play(LevelNames.Boss1, () => {
				boss = Bosses.Boss1(new Vector3(2, 0.3f, 0));
				fight = Bosses.Fight(boss);
			});
			int deaths = 0;
			boss.died += () => deaths++;
			EngineHost.TriggerEnter(fight.startCollider.GetComponent<Collider2D>(), rex.bodyColliders.GetComponent<Collider2D>());
			EngineHost.Run(3f);
			Assert.True(boss.IsElectrified);

			Bosses.Shoot(boss.topCollider, rex);
			EngineHost.Step();
			Assert.Equal(10f, boss.health);

			// Three seconds after waking it attacks (a dash or the laser): no longer electric.
			EngineHost.Run(3f);
			Assert.False(boss.IsElectrified);
			Bosses.Shoot(boss.topCollider, rex);
			EngineHost.Step();
			Assert.Equal(9.5f, boss.health);

			// Knocked about, shots on the body cost 1 each.
			for (int i = 0; i < 12; i++) {
				EngineHost.Run(0.25f);
				Bosses.Shoot(boss.bodyCollider, rex);
			}
			EngineHost.Step(2);
			Assert.True(boss.health <= 0);
			Assert.Equal(1, deaths);
		}

		[Fact]
		public void G19_ReflectedIceBlockInTheYetisFaceCosts3Point5ButNotWhileFlashing()
		{
			Seltemex.JumpJetRex.Boss2.Boss2 boss = null;
			IceBlockScript first = null, second = null;
			var rex = Hazards.Play(LevelNames.Boss2, () => {
				boss = Bosses.Boss2(new Vector3(2, 0.5f, 0));
				first = Bosses.IceBlock(new Vector3(0.6f, 0.3f, 0));
				second = Bosses.IceBlock(new Vector3(0.8f, 0.3f, 0));
			});
			EngineHost.Press(KeyCode.V);
			EngineHost.Step(2);
			EngineHost.ReleaseAll();
			Assert.True(rex.model.IsFlipping);
			var flip = rex.flipColliders.GetComponent<Collider2D>();
			EngineHost.TriggerEnter(first.iceBlock.GetComponent<Collider2D>(), flip);
			EngineHost.TriggerEnter(second.iceBlock.GetComponent<Collider2D>(), flip);
			EngineHost.Step();
			Assert.True(first.isReflected);
			Assert.True(first.transform.position.x > 0.6f);

			EngineHost.TriggerEnter(boss.faceCollider.GetComponent<Collider2D>(), first.iceBlock.GetComponent<Collider2D>());
			EngineHost.Step();
			Assert.Equal(6.5f, boss.health);
			Assert.Equal(Seltemex.JumpJetRex.Boss2.Boss2.State.FaceHit, boss.currentState);

			EngineHost.TriggerEnter(boss.faceCollider.GetComponent<Collider2D>(), second.iceBlock.GetComponent<Collider2D>());
			EngineHost.Step();
			Assert.Equal(6.5f, boss.health);
			EngineHost.Run(1f);
			Assert.False(first);

			// Back to normal, it attacks with a roar: one roar, though its short clips end well
			// within the roar's two seconds.
			EngineHost.Run(4f);
			Assert.Single(MasterAudio.Played, s => s.name == Sounds.Fx_YetiRoar);
		}

		[Fact]
		public void G20_PlantIsStunnedByLethalDamageAndDiesOnlyWhileStunned()
		{
			BossFightManager fight = null;
			Seltemex.JumpJetRex.Boss3.Boss3 boss = null;
			var rex = Hazards.Play("Boss3", () => {
				boss = Bosses.Boss3(new Vector3(1.5f, 1.5f, 0));
				fight = Bosses.Fight(boss);
			});
			// The stand-in solves no collisions: Rex, sunk through the floor while the scene started,
			// is put back on it, and the camera with him, before he walks into the arena.
			rex.Pos = Vector3.zero;
			EngineHost.Step();
			int deaths = 0;
			boss.died += () => deaths++;
			EngineHost.TriggerEnter(fight.startCollider.GetComponent<Collider2D>(), rex.bodyColliders.GetComponent<Collider2D>());
			EngineHost.Run(5f);
			Assert.Equal(Seltemex.JumpJetRex.Boss3.Boss3.State.MoveToPosition, boss.currentState);
			Assert.InRange(boss.sporeCount, 1, 2);

			// Shots on the body wear it down; the lethal one stuns it instead.
			for (int i = 0; i < 200 && boss.currentState != Seltemex.JumpJetRex.Boss3.Boss3.State.Stunned; i++) {
				Bosses.Shoot(boss.bodyCollider, rex);
				EngineHost.Step();
			}
			Assert.Equal(Seltemex.JumpJetRex.Boss3.Boss3.State.Stunned, boss.currentState);
			Assert.True(boss.IsAlive);
			Assert.True(boss.health > 0);

			// It falls to the ground, smashes, and bares its weak spot.
			EngineHost.Run(1.5f);
			Assert.True(boss.groundBody.gameObject.activeSelf);
			Bosses.Shoot(boss.weakSpotCollider, rex);
			EngineHost.Step();
			Assert.False(boss.IsAlive);
			Assert.Equal(1, deaths);
		}

		[Fact]
		public void G22_StarBombCountsDownFasterInTheCoreAndEndsTheGameOnce()
		{
			AsteroidLevelManager manager = null;
			AsteroidCoreScript core = null;
			NGUI_GameOver gameOver = null;
			var rex = Hazards.Play("Asteroid", () => manager = Bosses.Asteroid(out core), true, gui => {
				gameOver = Scenes.AddScreen<NGUI_GameOver>(gui);
				gameOver.radEnding = Scenes.Child(gameOver.gameObject, "Rad");
				gameOver.sadEnding = Scenes.Child(gameOver.gameObject, "Sad");
				gameOver.badEnding = Scenes.Child(gameOver.gameObject, "Bad");
				gameOver.continueButton = Scenes.Child(gameOver.gameObject, "Continue").AddComponent<SimpleTouchControl>();
				// Five stars (Adventure, Hard): too few, so the bomb counts from 85.
				for (int i = 0; i < 5; i++) {
					AppManager.CurrentSave.GetLevelProgress(new LevelData("Level" + i)).CollectStar(StarType.normal);
				}
			}, GameModes.Adventure);
			var bomb = manager.starBomb;
			Assert.Equal(85f, bomb.starCount);

			// Rex carries the bomb into the core: it drifts in, counting 1 a second.
			EngineHost.TriggerEnter(bomb.GetComponent<Collider2D>(), Hazards.Body(rex));
			EngineHost.TriggerEnter(core.GetComponent<Collider2D>(), bomb.GetComponent<Collider2D>());
			EngineHost.Run(0.5f);
			Assert.True(bomb.IsArmed);
			Assert.Equal(84.5f, bomb.starCount, 1);
			for (int i = 0; i < 900 && !bomb.IsLockedInCore; i++) {
				EngineHost.Step();
			}
			Assert.True(bomb.IsLockedInCore);
			float count = bomb.starCount;
			EngineHost.Run(1f);
			Assert.Equal(count - 2.5f, bomb.starCount, 1);

			for (int i = 0; i < 60 * 60 && !gameOver.gameObject.activeSelf; i++) {
				EngineHost.Step();
			}
			Assert.True(bomb.isExploding);
			Assert.True(gameOver.radEnding.activeSelf);
			Assert.False(gameOver.badEnding.activeSelf);
			Assert.True(AppManager.CurrentSave.Data.hasCompletedRadEnding);
		}

		[Fact]
		public void G21_HeartBossFallsToOneHeartShotWhenOpenThenNegaRexSpeaksAndFallsOnHit10()
		{
			Seltemex.JumpJetRex.Boss4.Boss4Script boss = null;
			NegaRexScript nega = null;
			NGUI_NegaRexSpeech speech = null;
			var rex = Hazards.Play("Boss4", () => {
				boss = Bosses.Boss4(new Vector3(2, 1, 0));
				boss.negaRex = nega = Bosses.NegaRex(new Vector3(2, 0.6f, 0));
				Bosses.Fight(boss);
			}, true, gui => speech = Bosses.NegaRexSpeech(gui));
			int deaths = 0;
			boss.died += () => deaths++;

			// Each head has 6 health: 12 shots. While one still lives, the door stays shut and
			// the heart can't be hit.
			for (int h = 0; h < 3; h++) {
				if (h == 2) {
					Assert.False(boss.IsOpen);
					Bosses.Shoot(boss.heartCollider, rex);
					EngineHost.Run(2f);
					Assert.Equal(0, deaths);
				}
				for (int i = 0; i < 12; i++) {
					Bosses.Shoot(boss.heads[h], rex);
					EngineHost.Step();
				}
				Assert.True(boss.heads[h].IsDead);
			}
			EngineHost.Step();
			Assert.True(boss.IsOpen);
			Assert.True(boss.doorOpen.activeSelf);
			// Out of lives now: no head comes back.
			EngineHost.Run(7f);
			Assert.All(boss.heads, head => Assert.True(head.IsDead));

			Bosses.Shoot(boss.heartCollider, rex);
			EngineHost.Run(1.4f);
			Assert.Equal(0, deaths);
			EngineHost.Run(0.2f);
			Assert.Equal(1, deaths);

			// After the slow white-out the dead body's clip plays, then Nega Rex shows on screen,
			// wakes and speaks: seven lines, a key press each once it has faded in.
			for (int i = 0; i < 150 * 60 && !speech.gameObject.activeSelf; i++) {
				EngineHost.Step();
			}
			Assert.True(nega.gameObject.activeSelf);
			Assert.True(speech.gameObject.activeSelf);
			for (int line = 1; line <= 7; line++) {
				Assert.True(speech.gameObject.activeSelf);
				EngineHost.Run(1.1f);
				EngineHost.Press(KeyCode.Return);
				EngineHost.Step();
				EngineHost.ReleaseAll();
			}
			EngineHost.Run(0.5f);
			Assert.False(speech.gameObject.activeSelf);
			Assert.False(nega.GetComponentInChildren<LauncherTargetScript>().disableShot);

			int negaDeaths = 0;
			nega.died += () => negaDeaths++;
			for (int i = 0; i < 9; i++) {
				Bosses.Shoot(nega, rex);
				EngineHost.Run(0.5f);
			}
			Assert.Equal(1f, nega.health);
			Assert.Equal(0, negaDeaths);
			Bosses.Shoot(nega, rex);
			EngineHost.Step();
			Assert.Equal(1, negaDeaths);
			// The arena's white-out, rebound to Nega Rex, ends it too.
			EngineHost.Run(105f);
			Assert.False(nega);
		}
	}

	/// <summary>
	/// The boss arenas' objects as the boss scenes and prefabs hold them.
	/// </summary>
	public static class Bosses
	{
		/// <summary>
		/// The arena: the start trigger left of the boss, the camera's focus point, the open right
		/// door, the white-out sprite and the health bar.
		/// </summary>
		public static BossFightManager Fight(BaseBossScript boss)
		{
			var go = new GameObject("BossFight");
			go.SetActive(false);
			var fight = go.AddComponent<BossFightManager>();
			fight.boss = boss;
			var start = Scenes.Child(go, "StartTrigger");
			start.transform.position = new Vector3(0.3f, 0, 0);
			start.AddComponent<BoxCollider2D>().isTrigger = true;
			fight.startCollider = start.AddComponent<ColliderDispatcher>();
			fight.cameraFocusPoint = Scenes.Child(go, "CameraFocus").transform;
			fight.cameraFocusPoint.position = new Vector3(1, 0.5f, 0);
			fight.rightDoor = Scenes.Child(go, "RightDoor").transform;
			fight.rightDoor.position = new Vector3(3.5f, 0, 0);
			fight.rightDoor.gameObject.SetActive(false);
			fight.whiteOutSprite = Scenes.Child(go, "WhiteOut").AddComponent<tk2dSprite>();
			fight.whiteOutSprite.color = new Color(1, 1, 1, 0);
			var bar = Scenes.Child(go, "HealthBar");
			var chunks = Scenes.Child(bar, "Chunks");
			chunks.AddComponent<Renderer>();
			chunks.AddComponent<tk2dTiledSprite>().dimensions = new Vector2(8, 100);
			fight.healthBar = bar.AddComponent<BossHealthGuiScript>();
			go.SetActive(true);
			return fight;
		}

		/// <summary>
		/// The robot boss prefab: a kinematic body with its view, the electric, blade, top and body
		/// colliders, the left patrol wall, the laser beam and the pieces it falls into.
		/// </summary>
		public static Boss1Script Boss1(Vector3 position)
		{
			var go = new GameObject("Boss1");
			go.SetActive(false);
			go.transform.position = position;
			go.AddComponent<Rigidbody2D>().isKinematic = true;
			go.AddComponent<BoxCollider2D>();
			var view = Scenes.Child(go, "View");
			view.AddComponent<Renderer>();
			view.AddComponent<tk2dSprite>();
			view.AddComponent<tk2dSpriteAnimator>();
			var boss = go.AddComponent<Boss1Script>();
			boss.electricCollider = Dispatcher(go, "Electric");
			boss.bladeCollider = Dispatcher(go, "Blade");
			boss.topCollider = Dispatcher(go, "Top");
			boss.topCollider.transform.localPosition = new Vector3(0, 0.2f, 0);
			boss.bodyCollider = Dispatcher(go, "Body");
			boss.leftWall = Scenes.Child(go, "LeftWall").transform;
			boss.leftWall.position = new Vector3(0.5f, position.y, 0);
			var laser = Scenes.Child(go, "LaserShot");
			var beam = Scenes.Child(laser, "Beam");
			beam.AddComponent<tk2dSprite>();
			beam.AddComponent<tk2dSpriteAnimator>();
			beam.AddComponent<BoxCollider2D>().isTrigger = true;
			laser.SetActive(false);
			boss.laserShot = laser.transform;
			boss.deadPieces = Scenes.Child(go, "DeadPieces");
			Scenes.Child(boss.deadPieces, "Piece").AddComponent<Rigidbody2D>();
			go.SetActive(true);
			return boss;
		}

		/// <summary>
		/// The yeti prefab: its animated view with the flasher, and the body, face, hand, corpse and
		/// slam colliders; the arena's ice block volley and icicles (none loaded here).
		/// </summary>
		public static Seltemex.JumpJetRex.Boss2.Boss2 Boss2(Vector3 position)
		{
			var go = new GameObject("Boss2");
			go.SetActive(false);
			go.transform.position = position;
			var view = Scenes.Child(go, "View");
			view.AddComponent<Renderer>();
			view.AddComponent<tk2dSprite>();
			view.AddComponent<tk2dSpriteAnimator>();
			go.AddComponent<SpriteFlasher>().parent = view;
			var boss = go.AddComponent<Seltemex.JumpJetRex.Boss2.Boss2>();
			boss.bodyCollider = Dispatcher(go, "Body");
			boss.faceCollider = Dispatcher(go, "Face");
			boss.handCollider = Dispatcher(go, "Hand");
			boss.corpseCollider = Dispatcher(go, "Corpse");
			boss.slamCollider = Dispatcher(go, "Slam");
			boss.rocks = new GameObject("IceBlockVolley").AddComponent<Boss2IceBlockVolley>();
			boss.icicles = new GameObject("Icicles").AddComponent<Seltemex.JumpJetRex.Boss2.Boss2FallingIcicles>();
			go.SetActive(true);
			return boss;
		}

		/// <summary>
		/// An ice block prefab: the block (tagged IceRock) with its sprite and puffs, and the side
		/// colliders that stop its slide.
		/// </summary>
		public static IceBlockScript IceBlock(Vector3 position)
		{
			var go = new GameObject("IceBlock");
			go.SetActive(false);
			go.transform.position = position;
			// The engine here solves no collisions: the block rests where it is put, as on its ledge.
			go.AddComponent<Rigidbody2D>().gravityScale = 0;
			var block = go.AddComponent<IceBlockScript>();
			var sprite = Scenes.Child(go, "Block");
			sprite.tag = GameTags.IceRock;
			sprite.AddComponent<Renderer>();
			block.iceBlock = sprite.AddComponent<tk2dSprite>();
			sprite.AddComponent<BoxCollider2D>();
			sprite.AddComponent<ColliderDispatcher>();
			block.puffs = Scenes.Child(go, "Puffs");
			block.puffs.SetActive(false);
			block.rightCollider = Dispatcher(go, "Right");
			block.leftCollider = Dispatcher(go, "Left");
			go.SetActive(true);
			return block;
		}

		/// <summary>
		/// The plant prefab: the flying body and the grounded body (whose smash clip bares the weak
		/// spot on its event frame), the move and idle collider sets, the body, copter and weak-spot
		/// colliders, its waypoints, and the spore chaser it sends out.
		/// </summary>
		public static Seltemex.JumpJetRex.Boss3.Boss3 Boss3(Vector3 position)
		{
			var go = new GameObject("Boss3");
			go.SetActive(false);
			go.transform.position = position;
			go.AddComponent<SpriteFlasher>();
			var boss = go.AddComponent<Seltemex.JumpJetRex.Boss3.Boss3>();
			var normal = Scenes.Child(go, "NormalBody");
			normal.AddComponent<Renderer>();
			normal.AddComponent<tk2dSprite>();
			normal.AddComponent<tk2dSpriteAnimator>();
			boss.normalBody = normal.transform;
			var ground = Scenes.Child(go, "GroundBody");
			var groundSprite = ground.AddComponent<tk2dSprite>();
			ground.AddComponent<tk2dSpriteAnimator>().Library = Library(groundSprite, "Boss3Ground",
				Clip(groundSprite, "Boss3GroundSmash", 4, 2), Clip(groundSprite, "Boss3GroundIdle", 2, -1),
				Clip(groundSprite, "Boss3GroundHit", 2, -1), Clip(groundSprite, "Boss3GroundRecover", 4, -1));
			boss.groundBody = ground.transform;
			boss.weakSpotCollider = Dispatcher(ground, "WeakSpot");
			boss.groundChecker = Scenes.Child(go, "GroundChecker").transform;
			boss.groundChecker.localPosition = new Vector3(0, -0.3f, 0);
			boss.moveCollider = Scenes.Child(go, "MoveCollider").transform;
			boss.moveCopter = Scenes.Child(go, "MoveCopter").transform;
			boss.idleCollider = Scenes.Child(go, "IdleCollider").transform;
			boss.idleCopter = Scenes.Child(go, "IdleCopter").transform;
			boss.bodyCollider = Dispatcher(go, "Body");
			boss.copterCollider = Dispatcher(go, "Copter");
			boss.copterRazorCollider = Dispatcher(go, "CopterRazor");
			boss.spikeBurst = Scenes.Hidden(go, "SpikeBurst");
			boss.seedShooter = Scenes.Hidden(go, "SeedShooter");
			boss.razorLeafsSource = Scenes.Hidden(go, "RazorLeafs");
			boss.sporeChaser = SporeChaser(position + new Vector3(1, 0, 0), false).transform;
			boss.waypoints = new System.Collections.Generic.List<Transform>();
			for (int i = 0; i < 3; i++) {
				var point = new GameObject("Waypoint" + i).transform;
				point.position = new Vector3(-1.5f + 1.5f * i, 1.8f, 0);
				boss.waypoints.Add(point);
			}
			go.SetActive(true);
			return boss;
		}

		/// <summary>
		/// A spore chaser as levels hold it: body, bite and ground colliders, its view with the
		/// flasher, the death particles; the circle collider's radius is its search range.
		/// </summary>
		public static SporeChaserScript SporeChaser(Vector3 position, bool active = true)
		{
			var go = new GameObject("SporeChaser");
			go.SetActive(false);
			go.transform.position = position;
			go.AddComponent<Rigidbody2D>().gravityScale = 0;
			go.AddComponent<CircleCollider2D>().radius = 2;
			go.AddComponent<SpriteFlasher>();
			var view = Scenes.Child(go, "View");
			view.AddComponent<Renderer>();
			view.AddComponent<tk2dSprite>();
			view.AddComponent<tk2dSpriteAnimator>();
			var spore = go.AddComponent<SporeChaserScript>();
			spore.bodyCollider = Dispatcher(go, "Body");
			spore.biteCollider = Dispatcher(go, "Bite");
			spore.biteCollider.tag = GameTags.KillPlayer;
			spore.biteTriggerCollider = Dispatcher(go, "BiteTrigger");
			spore.groundCollider = Dispatcher(go, "Ground");
			spore.deathParticles = Scenes.Child(go, "DeathParticles").transform;
			spore.deathParticles.gameObject.SetActive(false);
			go.SetActive(active);
			return spore;
		}

		/// <summary>
		/// An animation library with the given clips.
		/// </summary>
		public static tk2dSpriteAnimation Library(tk2dSprite sprite, string name, params tk2dSpriteAnimationClip[] clips)
		{
			var library = EngineHost.Prefab(name).AddComponent<tk2dSpriteAnimation>();
			library.clips = clips;
			return library;
		}

		/// <summary>
		/// A one-shot clip at 15 fps; eventFrame (if not -1) carries an animation event.
		/// </summary>
		public static tk2dSpriteAnimationClip Clip(tk2dSprite sprite, string name, int frames, int eventFrame)
		{
			var clip = new tk2dSpriteAnimationClip { name = name, fps = 15f, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once };
			clip.frames = new tk2dSpriteAnimationFrame[frames];
			for (int i = 0; i < frames; i++) {
				clip.frames[i] = new tk2dSpriteAnimationFrame { spriteId = sprite.GetSpriteIdByName(name + i), triggerEvent = i == eventFrame };
			}
			return clip;
		}

		/// <summary>
		/// The asteroid's core level: the manager with its texts and darkness line, the exit ship,
		/// the star bomb beside Rex and the core a little further on.
		/// </summary>
		public static AsteroidLevelManager Asteroid(out AsteroidCoreScript core)
		{
			var go = new GameObject("AsteroidLevel");
			go.SetActive(false);
			var manager = go.AddComponent<AsteroidLevelManager>();
			var counter = Scenes.Child(go, "Counter");
			manager.starText = Scenes.Child(counter, "StarText").AddComponent<TMPro.TextMeshPro>();
			manager.plantBombText = Scenes.Child(go, "PlantBomb").AddComponent<TMPro.TextMeshPro>();
			manager.escapeText = Scenes.Child(go, "Escape").AddComponent<TMPro.TextMeshPro>();
			manager.darknessStartPt = Scenes.Child(go, "Darkness").transform;
			manager.darknessStartPt.position = new Vector3(0, -200, 0);
			var ship = Scenes.Child(go, "ExitShip");
			ship.transform.position = new Vector3(-3, 0, 0);
			ship.AddComponent<BoxCollider2D>().isTrigger = true;
			manager.exitShip = ship.AddComponent<ExitShipScript>();

			var bomb = new GameObject("StarBomb");
			bomb.transform.position = new Vector3(0.3f, 0.3f, 0);
			bomb.AddComponent<CircleCollider2D>().isTrigger = true;
			bomb.AddComponent<ColliderDispatcher>();
			var sprite = Scenes.Child(bomb, "Sprite");
			sprite.AddComponent<Renderer>();
			sprite.AddComponent<tk2dSprite>();
			sprite.AddComponent<tk2dSpriteAnimator>();
			sprite.AddComponent<OscillateScript>();
			manager.starBomb = bomb.AddComponent<StarBombScript>();

			var coreGo = new GameObject("Core");
			coreGo.transform.position = new Vector3(0.6f, 0.3f, 0);
			coreGo.AddComponent<CircleCollider2D>().isTrigger = true;
			coreGo.AddComponent<ColliderDispatcher>();
			core = coreGo.AddComponent<AsteroidCoreScript>();
			go.SetActive(true);
			return manager;
		}

		/// <summary>
		/// The heart boss prefab: the body (its idle clip has three frames), the dead body, the
		/// cheek, the door looks and collider, the heart, and three heads with their colliders,
		/// tendrils, goop and death splat.
		/// </summary>
		public static Seltemex.JumpJetRex.Boss4.Boss4Script Boss4(Vector3 position)
		{
			var go = new GameObject("Boss4");
			go.SetActive(false);
			go.transform.position = position;
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			go.AddComponent<ColliderDispatcher>();
			var boss = go.AddComponent<Seltemex.JumpJetRex.Boss4.Boss4Script>();
			var body = Scenes.Child(go, "Body");
			var bodySprite = body.AddComponent<tk2dSprite>();
			boss.body = body.AddComponent<tk2dSpriteAnimator>();
			var idle = Clip(bodySprite, "Boss4BodyIdle", 3, -1);
			idle.wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop;
			boss.body.Library = Library(bodySprite, "Boss4Body", idle);
			boss.body.DefaultClipId = 0;
			var dead = Scenes.Child(go, "BodyDead");
			var deadSprite = dead.AddComponent<tk2dSprite>();
			boss.bodyDead = dead.AddComponent<tk2dSpriteAnimator>();
			boss.bodyDead.Library = Library(deadSprite, "Boss4BodyDead", Clip(deadSprite, "Boss4BodyDead", 4, -1));
			boss.bodyDead.playAutomatically = true;
			dead.SetActive(false);
			var cheek = Scenes.Child(go, "Cheek");
			cheek.AddComponent<tk2dSprite>();
			boss.cheek = cheek.AddComponent<tk2dSpriteAnimator>();
			boss.moveWithScript = Scenes.Child(go, "MoveWith");
			boss.doorOpen = Scenes.Child(go, "DoorOpen");
			boss.doorOpen.SetActive(false);
			boss.doorClosed = Scenes.Child(go, "DoorClosed");
			boss.doorCollider = boss.doorClosed.AddComponent<BoxCollider2D>();
			boss.heartCollider = Dispatcher(go, "Heart");
			boss.topHead = Head(go, "Top", 0.6f, out boss.headTopCollider, out boss.tendrilTop);
			boss.midHead = Head(go, "Mid", 0, out boss.headMidCollider, out boss.tendrilMid);
			boss.bottomHead = Head(go, "Bottom", -0.6f, out boss.headBottomCollider, out boss.tendrilBottom);
			go.SetActive(true);
			return boss;
		}

		static Seltemex.JumpJetRex.Boss4.Boss4HeadScript Head(GameObject boss, string prefix, float y, out CircleCollider2D collider, out GameObject tendril)
		{
			var go = Scenes.Child(boss, prefix + "Head");
			go.transform.localPosition = new Vector3(-0.5f, y, 0);
			collider = go.AddComponent<CircleCollider2D>();
			collider.isTrigger = true;
			go.AddComponent<ColliderDispatcher>();
			var head = go.AddComponent<Seltemex.JumpJetRex.Boss4.Boss4HeadScript>();
			head.animPrefix = prefix;
			var face = Scenes.Child(go, "Face");
			face.AddComponent<Renderer>();
			face.AddComponent<tk2dSprite>();
			head.head = face.AddComponent<tk2dSpriteAnimator>();
			var goop = Scenes.Child(go, "Goop");
			goop.SetActive(false);
			head.bouncerPrefab = goop.AddComponent<GlobBouncerScript>();
			head.deathSplatPrefab = Scenes.Hidden(go, "DeathSplat");
			tendril = Scenes.Child(boss, prefix + "Tendril");
			return head;
		}

		/// <summary>
		/// Nega Rex as the heart boss's scene holds it, hidden until the heart boss falls: its
		/// trigger, sprite, turret (gun, spawn point, bullet prefab) and three move points.
		/// </summary>
		public static NegaRexScript NegaRex(Vector3 position)
		{
			var go = new GameObject("NegaRex");
			go.SetActive(false);
			go.transform.position = position;
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			go.AddComponent<ColliderDispatcher>();
			var sprite = Scenes.Child(go, "Sprite");
			sprite.AddComponent<Renderer>();
			var turret = Scenes.Child(go, "Turret").AddComponent<LauncherTargetScript>();
			var gun = Scenes.Child(turret.gameObject, "Gun");
			gun.AddComponent<Renderer>();
			turret.gun = gun.transform;
			turret.bulletSpawnPoint = Scenes.Child(gun, "Spawn").transform;
			var bullet = EngineHost.Prefab("NegaRexBullet");
			bullet.AddComponent<Rigidbody2D>();
			turret.bulletPrefab = bullet.transform;
			var nega = go.AddComponent<NegaRexScript>();
			nega.sprite = sprite.AddComponent<tk2dSprite>();
			nega.movePt1 = Scenes.Child(go, "MovePt1").transform;
			nega.movePt1.position = position + new Vector3(-0.8f, 0.4f, 0);
			nega.movePt2 = Scenes.Child(go, "MovePt2").transform;
			nega.movePt2.position = position + new Vector3(0.8f, 0.4f, 0);
			nega.movePt3 = Scenes.Child(go, "MovePt3").transform;
			nega.movePt3.position = position + new Vector3(0, -0.4f, 0);
			return nega;
		}

		/// <summary>
		/// Nega Rex's speech screen: the text and the prompt button with its sprite.
		/// </summary>
		public static NGUI_NegaRexSpeech NegaRexSpeech(GuiManager gui)
		{
			var speech = Scenes.AddScreen<NGUI_NegaRexSpeech>(gui);
			speech.text = Scenes.Child(speech.gameObject, "Text").AddComponent<TMPro.TextMeshPro>();
			var button = Scenes.Child(speech.gameObject, "Button");
			button.AddComponent<SimpleTouchControl>();
			Scenes.Child(button, "Sprite").AddComponent<tk2dSprite>();
			return speech;
		}

		/// <summary>
		/// A jet shot from above reaching the collider.
		/// </summary>
		public static JetshotScript Shoot(Component target, PlayerScript owner)
		{
			var jet = Hazards.Jet(target.transform.position + new Vector3(0, 0.1f, 0), new Vector3(0, -1, 0), owner);
			EngineHost.TriggerEnter(target.GetComponent<Collider2D>(), jet.GetComponent<Collider2D>());
			return jet;
		}

		public static ColliderDispatcher Dispatcher(GameObject parent, string name)
		{
			var go = Scenes.Child(parent, name);
			go.transform.localPosition = Vector3.zero;
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			return go.AddComponent<ColliderDispatcher>();
		}
	}
}
