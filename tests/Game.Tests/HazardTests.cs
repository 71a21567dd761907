/*
 * Exercises the game's hazards, switches, enemies and tile queries by building each level object
 * by hand in Hazards and driving frames through EngineHost. Hazards.Play is the shared entry for
 * the gameplay facts: it writes a fresh save, registers the level with a callback that adds the
 * test's objects, builds the app, loads the scene and steps until Rex is in stasis, optionally
 * pressing right to leave it. The facts then raise trigger enters and exits by hand, step or run
 * time, and assert on sprite activity, flags, logs and object counts. Each builder creates its
 * root inactive, wires fields and children, then activates it, so the scripts start with their
 * references already set.
 */
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using tk2dRuntime.TileMap;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Inherits GameTest, so each fact starts from a reset world with its own save folder, which is
	/// where Play writes its save.
	/// </summary>
	public class HazardTests : GameTest
	{
		[Fact]
		public void G27_TileQueriesAnswerGroundAndIce()
		{
			// The root is placed 0.004 off the grid so the first assertion can see BgFixScript
			// snap it back to x = 0.
			var map = Hazards.TileMap(new Vector3(0.004f, 0f, 0f));
			// a and b are two units apart on the same row; the midpoint x = 3.5 is never set and
			// serves as the empty case below.
			Vector2 a = new Vector2(2.5f, 1.5f), b = new Vector2(4.5f, 1.5f);
			// SetTile resolves the cell through GameTileMaps.bg1, so it relies on that static
			// pointing at the map just built.
			Hazards.SetTile(a, Hazards.GroundTile);
			Hazards.SetTile(b, Hazards.IceTile);

			// BgFixScript snaps the level's objects to the pixel grid.
			Assert.Equal(0f, map.transform.position.x);
			Assert.True(GameTileMaps.isGroundAtPosition(a));
			// Index 1 in the map's tileInfo carries "ice", which is what GetTileType reports as
			// GameTileType.ice.
			Assert.Equal(GameTileType.ice, GameTileMaps.GetTileType(b));
			Assert.False(GameTileMaps.isGroundAtPosition(new Vector2(3.5f, 1.5f)));

			// Removing a clears only that cell: b, set separately, must still read as ground
			// afterwards.
			GameTileMaps.RemoveTileAt(a);

			Assert.False(GameTileMaps.isGroundAtPosition(a));
			Assert.True(GameTileMaps.isGroundAtPosition(b));
		}

		[Fact]
		public void G26_ShotSwitchOpensDoorsForItsDuration()
		{
			Scenes.BuildApp();
			var door = Hazards.Door(new Vector3(5, 0, 0));
			// Assembled inactive so TargetDoor, OpenDuration and both display children are in
			// place when its scripts start on SetActive(true).
			var sw = new GameObject("DoorSwitch");
			sw.SetActive(false);
			var switchCollider = sw.AddComponent<BoxCollider2D>();
			var doorSwitch = sw.AddComponent<DoorSwitchScript>();
			doorSwitch.computerSprite = Scenes.Child(sw, "Computer").AddComponent<tk2dSprite>();
			doorSwitch.countdownText = Scenes.Child(sw, "Countdown").AddComponent<tk2dTextMesh>();
			doorSwitch.TargetDoor = door.transform;
			// With three seconds, the runs below straddle the close: still open after the ten
			// steps plus 2.6 s, shut after a further 0.3 s.
			doorSwitch.OpenDuration = 3;
			sw.SetActive(true);
			// One step lets the switch start before checking that the door begins shut.
			EngineHost.Step();
			Assert.False(door.IsOpened);

			var jet = Hazards.Jet(sw.transform.position, new Vector3(0, -1, 0));
			// The hit is raised by hand with the switch's collider and the shot's, not found by
			// overlap.
			EngineHost.TriggerEnter(switchCollider, jet.Collider);
			// Ten steps give the switch time to open the door and the shot time to start
			// exploding.
			EngineHost.Step(10);

			Assert.True(door.IsOpened);
			Assert.True(jet.IsExploding);
			// Just after the hit the countdown text shows the full duration.
			Assert.Equal("3", doorSwitch.countdownText.text);
			EngineHost.Run(2.6f);
			Assert.True(door.IsOpened);
			EngineHost.Run(0.3f);
			Assert.False(door.IsOpened);
		}

		[Fact]
		public void G26_PSwitchStaysSwitchedAfterReload()
		{
			// Registered before loading so Application.LoadLevel can find FlowRider by name.
			Scenes.RegisterLevel(LevelNames.FlowRider);
			Scenes.BuildApp();
			Application.LoadLevel(LevelNames.FlowRider);
			// Two steps let the load finish and the level's scripts start before the switch and
			// door are added.
			EngineHost.Step(2);
			// The switch and door are added after the load, so they are gone after each reload and
			// must be rebuilt, as below.
			var pswitch = Hazards.PSwitch(out var pdoor);
			EngineHost.Step();
			Assert.False(pdoor.openSprite.gameObject.activeSelf);

			var jet = Hazards.Jet(pswitch.transform.position, new Vector3(0, -1, 0));
			// The trigger is entered on the switch's own BoxCollider2D, the one its
			// ColliderDispatcher sits beside.
			EngineHost.TriggerEnter(pswitch.GetComponent<Collider2D>(), jet.Collider);
			EngineHost.Step();
			Assert.True(pswitch.downSprite.gameObject.activeSelf);
			Assert.True(pdoor.openSprite.gameObject.activeSelf);

			// Reloading discards the built objects; the fresh pair below can only show the pressed
			// state if it comes from the save.
			Application.LoadLevel(LevelNames.FlowRider);
			EngineHost.Step(2);
			pswitch = Hazards.PSwitch(out pdoor);
			// Two steps let the new switch and door start and apply the saved state before the
			// asserts.
			EngineHost.Step(2);

			Assert.True(pswitch.downSprite.gameObject.activeSelf);
			Assert.True(pdoor.openSprite.gameObject.activeSelf);
			Assert.True(AppManager.CurrentSave.IsPSwitchActivated(LevelNames.FlowRider));
		}

		[Fact]
		public void G23_StunnedPatrollerIsHarmlessForTwoSeconds()
		{
			// Assigned inside the callback, which runs while the level loads, so it is set by the
			// time Play returns.
			PatrollerScript patroller = null;
			var rex = Hazards.Play(LevelNames.FlowRider, () => patroller = Hazards.Patroller(new Vector3(1, 0.14f, 0)));
			// The sprite child's trigger is the one Patroller tagged KillPlayer.
			var sprite = patroller.GetComponentInChildren<BoxCollider2D>();

			// The shot is owned by rex and moves left toward the sprite.
			var jet = Hazards.Jet(sprite.transform.position, new Vector3(-1, 0, 0), rex);
			EngineHost.TriggerEnter(sprite, jet.GetComponent<Collider2D>());
			EngineHost.Step();
			Assert.True(patroller.IsStunned);
			// While stunned, a touch from Rex's body must leave him alive.
			EngineHost.TriggerEnter(sprite, Hazards.Body(rex));
			EngineHost.Step();
			Assert.True(rex.model.IsAlive);

			EngineHost.Run(2f);
			Assert.False(patroller.IsStunned);
			// Exit then enter again makes it a fresh touch; once the stun is over, that touch
			// kills.
			EngineHost.TriggerExit(sprite, Hazards.Body(rex));
			EngineHost.TriggerEnter(sprite, Hazards.Body(rex));
			EngineHost.Step();
			Assert.False(rex.model.IsAlive);
		}

		[Fact]
		public void G23_ChasingBeholderShootsOnlyWhenLevelWithItsTarget()
		{
			// high sits three units above level, so only level shares Rex's height.
			BeholderScript high = null, level = null;
			var rex = Hazards.Play(LevelNames.FlowRider, () => {
				high = Hazards.ChasingBeholder(new Vector3(1.5f, 3.14f, 0));
				level = Hazards.ChasingBeholder(new Vector3(-1.5f, 0.14f, 0));
			}, false);
			foreach (var beholder in new[] { high, level }) {
				var chase = beholder.GetComponentInParent<BeholderChaseScript>();
				// Entering each start trigger with Rex's body starts that chase.
				EngineHost.TriggerEnter(chase.startTrigger.GetComponent<Collider2D>(), Hazards.Body(rex));
			}
			Hazards.LeaveStasis(rex);

			// The level eye plays its attack clip while the high one stays idle.
			Assert.Equal("BeholderAttackPurple", level.mainSprite.CurrentClip.name);
			Assert.Equal("BeholderIdlePurple", high.mainSprite.CurrentClip.name);
		}

		[Fact]
		public void G23_GlobsAndSporesPopOnlyByTheirRules()
		{
			SporeChaserScript spore = null;
			var rex = Hazards.Play(LevelNames.FlowRider, () => spore = Bosses.SporeChaser(new Vector3(2.5f, -0.08f, 0)));
			// A glob sent straight down (270 degrees) meets nothing: no bounce, so it stays whole.
			Hazards.GlobLauncher(new Vector3(1, 2, 0), 270, 0);
			// One second lets the launcher spawn its bouncer; FindObjectOfType skips inactive
			// objects, so it finds that copy, not the hidden bouncer the launcher holds.
			EngineHost.Run(1f);
			var glob = Object.FindObjectOfType<GlobBouncerScript>();
			Assert.NotNull(glob);

			// A collider tagged to kill jets that is no shot passes the glob and the spore.
			var stray = new GameObject("Stray");
			// Tagged KillJets like a real shot but carrying no JetshotScript, so code that reacts
			// to the tag meets an object without one.
			stray.tag = GameTags.KillJets;
			stray.AddComponent<BoxCollider2D>().isTrigger = true;
			// GalaxyScene.Capture returns what was logged while the action ran; the assertion
			// checks it for any exception text from the two enters and the step.
			string log = GalaxyScene.Capture(() => {
				EngineHost.TriggerEnter(glob.GetComponent<Collider2D>(), stray.GetComponent<Collider2D>());
				EngineHost.TriggerEnter(spore.bodyCollider.GetComponent<Collider2D>(), stray.GetComponent<Collider2D>());
				EngineHost.Step();
			});
			Assert.DoesNotContain("Exception", log);
			// The stray leaves the glob unreflected; a real shot, next, reflects it with no step
			// in between.
			Assert.False(glob.isReflected);
			var jet = Hazards.Jet(glob.transform.position, new Vector3(1, 0, 0), rex);
			EngineHost.TriggerEnter(glob.GetComponent<Collider2D>(), jet.GetComponent<Collider2D>());
			Assert.True(glob.isReflected);

			// Flipped away over the ground, the spore dies there once.
			int deaths = 0;
			// Counting killed events shows the spore dies exactly once over the whole second
			// below.
			spore.killed += () => deaths++;
			// Holding V for two steps is the input before the flip; the flip colliders' touch on
			// the spore is then raised by hand.
			EngineHost.Press(KeyCode.V);
			EngineHost.Step(2);
			EngineHost.ReleaseAll();
			EngineHost.TriggerEnter(spore.bodyCollider.GetComponent<Collider2D>(), rex.flipColliders.GetComponent<Collider2D>());
			EngineHost.Run(1f);
			Assert.Equal(1, deaths);
		}

		[Fact]
		public void G24_TurretHoldsFireWhileRexIsInStasisThenFiresAfterTheLights()
		{
			LauncherTargetScript launcher = null;
			// The stand-in solves no collisions, so Rex sinks through the floor: the level's bounds keep
			// the camera, and the turret in its view, at the floor's height.
			var rex = Hazards.Play(LevelNames.FlowRider, () => {
				launcher = Hazards.Launcher(new Vector3(1.5f, 0.5f, 0));
				// The background gives the level bounds that hold the camera, and the turret in
				// view, at floor height.
				Level.Background(new Vector3(0.3f, 0, 0), new Vector2(5, 1), 0.5f);
			}, false);
			// Three seconds still in stasis must leave no bullet.
			EngineHost.Run(3f);
			// FindObjectsOfType skips the inactive bullet template, so only fired bullets count.
			Assert.Empty(Object.FindObjectsOfType<LauncherBulletScript>());

			Hazards.LeaveStasis(rex);
			// The turret's next round: the lights go dark, then count down for 1.6 s before it fires.
			var lights = launcher.lightsAnimation.GetComponent<Renderer>();
			// Steps until the lights go dark, then until they return; 600 steps bound each wait so
			// a turret that never cycles fails the asserts instead of hanging.
			for (int i = 0; i < 600 && lights.enabled; i++) {
				EngineHost.Step();
			}
			for (int i = 0; i < 600 && !lights.enabled; i++) {
				EngineHost.Step();
			}
			// Bullets of the round fired as Rex left stasis may still fly.
			var earlier = new System.Collections.Generic.HashSet<LauncherBulletScript>(Object.FindObjectsOfType<LauncherBulletScript>());
			EngineHost.Run(1.5f);
			// 1.5 s after the lights return, every bullet is an earlier one: the 1.6 s countdown
			// is not yet over.
			Assert.All(Object.FindObjectsOfType<LauncherBulletScript>(), b => Assert.Contains(b, earlier));
			Assert.True(lights.enabled);
			// 0.2 s more makes 1.7 s, past 1.6 s, so a new bullet must exist and move faster than
			// 0.5.
			EngineHost.Run(0.2f);
			var bullet = System.Array.Find(Object.FindObjectsOfType<LauncherBulletScript>(), b => !earlier.Contains(b));
			Assert.NotNull(bullet);
			Assert.True(bullet.GetComponent<Rigidbody2D>().velocity.magnitude > 0.5f);
		}

		[Fact]
		public void G25_CrusherSlamsOnRexAndLaserWarnsBeforeFiring()
		{
			CrusherScript crusher = null;
			LaserControlScript laser = null;
			var rex = Hazards.Play(LevelNames.FlowRider, () => {
				crusher = Hazards.Crusher(new Vector3(1.2f, 1.2f, 0));
				laser = Hazards.Laser(new Vector3(-2, 0, 0));
			});
			Assert.False(crusher.crusherOn.gameObject.activeSelf);
			// Holding right walks Rex toward the crusher; the loop stops once crusherOn activates,
			// within 300 steps.
			EngineHost.Press(KeyCode.RightArrow);
			for (int i = 0; i < 300 && !crusher.crusherOn.gameObject.activeSelf; i++) {
				EngineHost.Step();
			}
			EngineHost.ReleaseAll();
			Assert.True(crusher.crusherOn.gameObject.activeSelf);
			// When the crusher switches on, Rex is within 0.5 of its x = 1.2.
			Assert.InRange(rex.X, 0.7f, 1.7f);
			float y = crusher.transform.position.y;
			// The crusher holds still for the first 0.3 s, then has dropped more than 0.2 by 0.5
			// s.
			EngineHost.Run(0.3f);
			Assert.Equal(y, crusher.transform.position.y);
			EngineHost.Run(0.2f);
			Assert.True(crusher.transform.position.y < y - 0.2f);
			// The kill comes from entering the Body child's collider, tagged KillPlayerCrush.
			EngineHost.TriggerEnter(crusher.GetComponentInChildren<BoxCollider2D>(), Hazards.Body(rex));
			EngineHost.Step();
			Assert.False(rex.model.IsAlive);

			// The hit box is the collider on the tiled fill, not on the caps.
			var hitBox = laser.GetComponentInChildren<tk2dTiledSprite>().GetComponent<BoxCollider2D>();
			// Waits for the lasers to go off, then on again, to catch the start of a firing cycle.
			for (int i = 0; i < 600 && laser.AreLasersOn; i++) {
				EngineHost.Step();
			}
			for (int i = 0; i < 600 && !laser.AreLasersOn; i++) {
				EngineHost.Step();
			}
			// AreLasersOn is true while the hit box stays off: a warning phase that outlasts 0.45
			// s but ends by 0.55 s.
			Assert.False(hitBox.enabled);
			EngineHost.Run(0.45f);
			Assert.False(hitBox.enabled);
			EngineHost.Run(0.1f);
			Assert.True(hitBox.enabled);
		}
	}

	/// <summary>
	/// The level objects the hazard, switch and enemy jobs need, as a scene or prefab would hold them.
	/// </summary>
	public static class Hazards
	{
		/// <summary>
		/// Starts the level as the host would (a save, the app, the scene with the given objects)
		/// and waits for Rex's stasis after the warp-in; unless told to stay, Rex leaves it.
		/// </summary>
		public static PlayerScript Play(string scene, System.Action addObjects, bool leaveStasis = true, System.Action<GuiManager> setUp = null,
			GameModes mode = GameModes.SpeedRun)
		{
			// The save file lands in the test's folder, since GameTest pointed PersistentDataPath
			// there.
			SaveFileManager.Init(System.IO.Path.Combine(EngineHost.PersistentDataPath, AppManager.SaveFileName));
			// A new Hard game in the given mode is written to disk before the app is built.
			SaveFileManager.SaveData.NewGame(mode, 0, GameDifficulty.Hard);
			SaveFileManager.Save();
			// addObjects runs when the level loads, which is why callers assign their objects
			// inside it and read them after Play returns.
			Scenes.RegisterLevel(scene, Vector3.zero, addObjects);
			var app = Scenes.BuildApp();
			if (setUp != null) {
				// setUp sees the GuiManager before the level loads; true includes inactive
				// children in the search.
				setUp(app.GetComponentInChildren<GuiManager>(true));
			}
			Application.LoadLevel(scene);
			// One step after the load lets GameManager set player1 before it is read.
			EngineHost.Step();
			var rex = GameManager.instance.player1;
			// Waits for the warp-in to end in stasis; after 600 steps it stops waiting and returns
			// Rex as he is.
			for (int i = 0; i < 600 && !rex.model.IsInStasis; i++) {
				EngineHost.Step();
			}
			// If stasis never came, LeaveStasis is skipped, since its assert would fail.
			if (leaveStasis && rex.model.IsInStasis) {
				LeaveStasis(rex);
			}
			return rex;
		}

		public static void LeaveStasis(PlayerScript rex)
		{
			// Holding right for two steps is the input that ends stasis; the assert fails the test
			// at once if it did not.
			EngineHost.Press(KeyCode.RightArrow);
			EngineHost.Step(2);
			EngineHost.ReleaseAll();
			Assert.False(rex.model.IsInStasis);
		}

		public static Collider2D Body(PlayerScript rex)
		{
			// Rex's body collider, the one the facts pass to hazards' triggers as his touch.
			return rex.bodyColliders.GetComponent<Collider2D>();
		}

		/// <summary>
		/// A patroller walking between two waypoints reach to each side of pos: its sprite kills on
		/// touch.
		/// </summary>
		public static PatrollerScript Patroller(Vector3 pos, float reach = 0.3f)
		{
			var root = new GameObject("Patroller");
			root.SetActive(false);
			root.transform.position = pos;
			// Kinematic, so gravity does not pull the patroller off its path.
			root.AddComponent<Rigidbody2D>().isKinematic = true;
			var sprite = Scenes.Child(root, "Sprite");
			sprite.tag = GameTags.KillPlayer;
			sprite.AddComponent<Renderer>();
			sprite.AddComponent<tk2dSprite>();
			sprite.AddComponent<tk2dSpriteAnimator>();
			sprite.AddComponent<BoxCollider2D>().isTrigger = true;
			var path = Scenes.Child(root, "Waypoints");
			var a = Scenes.Child(path, "A").transform;
			// With pos.x = 1 and reach 0.3 the waypoints sit at x = 0.7 and 1.3.
			a.position = pos + new Vector3(-reach, 0, 0);
			var b = Scenes.Child(path, "B").transform;
			b.position = pos + new Vector3(reach, 0, 0);
			path.AddComponent<WaypointFollowerScript>().waypoints = new[] { a, b };
			var patroller = root.AddComponent<PatrollerScript>();
			root.SetActive(true);
			return patroller;
		}

		/// <summary>
		/// A chasing eye: the chaser body with its start and end triggers, the eye with its sprite,
		/// hit collider, ground checks and the hidden fire shots it copies.
		/// </summary>
		public static BeholderScript ChasingBeholder(Vector3 pos)
		{
			var root = new GameObject("BeholderChase");
			root.SetActive(false);
			root.transform.position = pos;
			// Gravity scale 0 keeps the chaser from falling.
			root.AddComponent<Rigidbody2D>().gravityScale = 0;
			var chase = root.AddComponent<BeholderChaseScript>();
			var start = Scenes.Child(root, "StartTrigger");
			// The start trigger's radius 4 is smaller than the end trigger's 6.
			start.AddComponent<CircleCollider2D>().radius = 4;
			chase.startTrigger = start.AddComponent<ColliderDispatcher>();
			var end = Scenes.Child(root, "EndTrigger");
			end.AddComponent<CircleCollider2D>().radius = 6;
			chase.endTrigger = end.AddComponent<ColliderDispatcher>();
			var eye = Scenes.Child(root, "Beholder");
			eye.AddComponent<CircleCollider2D>().isTrigger = true;
			eye.AddComponent<ColliderDispatcher>();
			var beholder = eye.AddComponent<BeholderScript>();
			var sprite = Scenes.Child(eye, "Sprite");
			sprite.AddComponent<Renderer>();
			sprite.AddComponent<tk2dSprite>();
			beholder.mainSprite = sprite.AddComponent<tk2dSpriteAnimator>();
			beholder.topGroundCheck = Scenes.Child(eye, "Top").transform;
			beholder.bottomGroundCheck = Scenes.Child(eye, "Bottom").transform;
			var shots = Scenes.Child(eye, "FireShots");
			// Kept inactive so only the copies the beholder makes act; the original stays a hidden
			// template.
			shots.SetActive(false);
			beholder.fireshotsPrefab = shots.AddComponent<SpinningFireshotsScript>();
			root.SetActive(true);
			return beholder;
		}

		/// <summary>
		/// A turret: its gun, the spawn point, the countdown lights and the hidden bullet it copies.
		/// </summary>
		public static LauncherTargetScript Launcher(Vector3 pos)
		{
			var root = new GameObject("Launcher");
			root.SetActive(false);
			root.transform.position = pos;
			var launcher = root.AddComponent<LauncherTargetScript>();
			launcher.gun = Scenes.Child(root, "Gun").transform;
			launcher.gun.gameObject.AddComponent<Renderer>();
			launcher.bulletSpawnPoint = Scenes.Child(launcher.gun.gameObject, "Muzzle").transform;
			var lights = Scenes.Child(root, "Lights");
			lights.AddComponent<Renderer>();
			lights.AddComponent<tk2dSprite>();
			launcher.lightsAnimation = lights.AddComponent<tk2dSpriteAnimator>();
			// The bullet is wired fully, then hidden at the end; the launcher copies it, and the
			// facts' FindObjectsOfType ignores this inactive original.
			var bullet = Scenes.Child(root, "Bullet");
			bullet.tag = GameTags.KillPlayer;
			bullet.AddComponent<Rigidbody2D>();
			bullet.AddComponent<CircleCollider2D>().isTrigger = true;
			var point = Scenes.Child(bullet, "Front").transform;
			var script = bullet.AddComponent<LauncherBulletScript>();
			script.type = LauncherBulletScript.BulletType.Snowball;
			script.collisionPoints = new[] { point };
			bullet.SetActive(false);
			launcher.bulletPrefab = bullet.transform;
			root.SetActive(true);
			return launcher;
		}

		/// <summary>
		/// A glob launcher with its hidden bouncer (body, trigger, the glob with its own trigger and
		/// the burst shown when it pops): one glob at the given angle, no more after it.
		/// </summary>
		public static GlobBouncerLauncherScript GlobLauncher(Vector3 pos, int angle, int maxBounces)
		{
			var root = new GameObject("GlobLauncher");
			root.SetActive(false);
			root.transform.position = pos;
			var launcher = root.AddComponent<GlobBouncerLauncherScript>();
			launcher.spawnAngle = angle;
			launcher.maxBounces = maxBounces;
			// Spawn rate 0 is the setting that yields the single glob.
			launcher.spawnRate = 0;
			var bouncer = Scenes.Child(root, "GlobBouncer");
			bouncer.SetActive(false);
			bouncer.AddComponent<Rigidbody2D>().gravityScale = 0;
			bouncer.AddComponent<CircleCollider2D>().isTrigger = true;
			bouncer.AddComponent<ColliderDispatcher>();
			bouncer.AddComponent<GlobBouncerScript>();
			var glob = Scenes.Child(bouncer, "Glob");
			glob.AddComponent<Renderer>();
			glob.AddComponent<tk2dSprite>();
			glob.AddComponent<tk2dSpriteAnimator>();
			glob.AddComponent<CircleCollider2D>().isTrigger = true;
			glob.AddComponent<ColliderDispatcher>();
			glob.AddComponent<GlobScript>();
			// The burst is made through Scenes.Hidden, so it starts hidden until the glob pops.
			Scenes.Hidden(bouncer, "Burst").gameObject.AddComponent<ParticleSystem>();
			root.SetActive(true);
			return launcher;
		}

		/// <summary>
		/// A crusher slamming down: its killing body, the wall colliders on each face and the on/off looks.
		/// </summary>
		public static CrusherScript Crusher(Vector3 pos)
		{
			var root = new GameObject("Crusher");
			root.SetActive(false);
			root.transform.position = pos;
			var body = Scenes.Child(root, "Body");
			// This tag on the body is what makes the crusher's touch a crush kill.
			body.tag = GameTags.KillPlayerCrush;
			body.AddComponent<Renderer>();
			body.AddComponent<BoxCollider2D>();
			var crusher = root.AddComponent<CrusherScript>();
			crusher.startDirection = Direction.Down;
			// Each face gets its own dispatcher child from Bosses.Dispatcher.
			crusher.downCollider = Bosses.Dispatcher(root, "Down");
			crusher.upCollider = Bosses.Dispatcher(root, "Up");
			crusher.leftCollider = Bosses.Dispatcher(root, "Left");
			crusher.rightCollider = Bosses.Dispatcher(root, "Right");
			crusher.crusherOn = Scenes.Child(root, "On").transform;
			// Starts inactive; its activation is the signal the crusher fact waits for.
			crusher.crusherOn.gameObject.SetActive(false);
			crusher.crusherOff = Scenes.Child(root, "Off").transform;
			root.SetActive(true);
			return crusher;
		}

		/// <summary>
		/// A laser gate: two end caps on animated parents, the stretched fill with its hit box.
		/// </summary>
		public static LaserControlScript Laser(Vector3 pos)
		{
			var root = new GameObject("Laser");
			root.SetActive(false);
			root.transform.position = pos;
			var laser = root.AddComponent<LaserControlScript>();
			laser.Laser1 = LaserCap(root, "Cap1", pos);
			// The second cap sits two units above the first.
			laser.Laser2 = LaserCap(root, "Cap2", pos + new Vector3(0, 2, 0));
			var fill = Scenes.Child(root, "Fill");
			fill.tag = GameTags.KillPlayerElectric;
			fill.AddComponent<Renderer>();
			// The fill is stretched to 8 by 1 and tagged electric; its trigger is the laser's hit
			// box.
			fill.AddComponent<tk2dTiledSprite>().dimensions = new Vector2(8, 1);
			fill.AddComponent<tk2dSpriteAnimator>();
			fill.AddComponent<BoxCollider2D>().isTrigger = true;
			root.SetActive(true);
			return laser;
		}

		/// <summary>
		/// The position goes on the parent carrying the animator; the sprite is its child, so it
		/// moves with it.
		/// </summary>
		static tk2dSprite LaserCap(GameObject root, string name, Vector3 pos)
		{
			var parent = Scenes.Child(root, name);
			parent.transform.position = pos;
			parent.AddComponent<tk2dSpriteAnimator>();
			var cap = Scenes.Child(parent, "Sprite");
			cap.AddComponent<Renderer>();
			return cap.AddComponent<tk2dSprite>();
		}

		/// <summary>
		/// Indices into the tileInfo array TileMap builds: 0 is the plain entry, 1 carries "ice".
		/// </summary>
		public const int GroundTile = 0;
		public const int IceTile = 1;

		/// <summary>
		/// The level's tile layer under a BgFixScript root, as scenes hold it: tile 0 is ground, 1 ice.
		/// </summary>
		public static tk2dTileMap TileMap(Vector3 position = default(Vector3))
		{
			// The root is positioned before BgFixScript is added and activated, so the snap sees
			// the final offset.
			var level = new GameObject("Level");
			level.SetActive(false);
			var layer = Scenes.Child(level, "Bg1");
			layer.SetActive(false);
			var map = Scenes.Child(layer, "Bg1Tilemap").AddComponent<tk2dTileMap>();
			map.width = 64;
			map.height = 32;
			// Two entries only, so tile indices 0 and 1 are the ones these tests can set.
			map.data.tileInfo = new[] { new TileInfo(), new TileInfo { stringVal = "ice" } };
			level.transform.position = position;
			level.AddComponent<BgFixScript>();
			level.SetActive(true);
			return map;
		}

		public static void SetTile(Vector2 pos, int tile)
		{
			int x, y;
			// Converts the world position to cell x, y, then writes the tile on layer 0.
			GameTileMaps.bg1.GetTileAtPosition(pos, out x, out y);
			GameTileMaps.bg1.SetTile(x, y, 0, tile);
		}

		/// <summary>
		/// A door prefab: open and closed looks, shut at first.
		/// </summary>
		public static DoorScript Door(Vector3 position)
		{
			var go = new GameObject("Door");
			go.SetActive(false);
			go.transform.position = position;
			var door = go.AddComponent<DoorScript>();
			door.Open = Scenes.Child(go, "Open").transform;
			// The open look is hidden so the door starts shut.
			door.Open.gameObject.SetActive(false);
			door.Closed = Scenes.Child(go, "Closed").transform;
			go.SetActive(true);
			return door;
		}

		/// <summary>
		/// A P-switch and its door, as a level holds them.
		/// </summary>
		public static PSwitchScript PSwitch(out PDoorScript door)
		{
			var go = new GameObject("PSwitch");
			go.SetActive(false);
			// Always placed at (3, 1); callers reach it through the returned script.
			go.transform.position = new Vector3(3, 1, 0);
			go.AddComponent<BoxCollider2D>();
			go.AddComponent<ColliderDispatcher>();
			var pswitch = go.AddComponent<PSwitchScript>();
			pswitch.upSprite = Scenes.Child(go, "Up").transform;
			pswitch.downSprite = Scenes.Child(go, "Down").transform;
			go.SetActive(true);

			// The door is its own root, not a child of the switch.
			var doorGo = new GameObject("PDoor");
			doorGo.SetActive(false);
			door = doorGo.AddComponent<PDoorScript>();
			door.closedSprite = Scenes.Child(doorGo, "Closed").transform;
			door.openSprite = Scenes.Child(doorGo, "Open").transform;
			doorGo.SetActive(true);
			return pswitch;
		}

		/// <summary>
		/// A jet shot as Rex's shot prefab holds it, fired with the given velocity.
		/// </summary>
		public static JetshotScript Jet(Vector3 position, Vector3 vel, PlayerScript owner = null)
		{
			var go = new GameObject("Jetshot");
			go.SetActive(false);
			// The KillJets tag marks it as a shot to the objects it touches.
			go.tag = GameTags.KillJets;
			go.transform.position = position;
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			var jet = go.AddComponent<JetshotScript>();
			var anim = Scenes.Child(go, "Anim");
			anim.AddComponent<Renderer>();
			anim.AddComponent<tk2dSprite>();
			anim.AddComponent<tk2dSpriteAnimator>();
			jet.groundChecker = Scenes.Child(go, "Ground").transform;
			jet.exposion = Scenes.Child(go, "Explosion").transform;
			// The explosion child starts hidden.
			jet.exposion.gameObject.SetActive(false);
			jet.shot = Scenes.Child(go, "Shot").transform;
			jet.vel = vel;
			jet.isProjectile = true;
			// owner stays null unless a player is passed, as in the switch facts, which pass none.
			jet.owner = owner;
			go.SetActive(true);
			return jet;
		}
	}
}
