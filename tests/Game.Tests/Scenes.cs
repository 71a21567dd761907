using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using TMPro;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// The objects that the app prefab and the scenes would hold, built as the host would.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// The app prefab: AppManager with its parts as children (GuiManager with the screens shown
		/// from any scene and the floaty prefab, PlayersManager, PaletteManager with the art's key
		/// colours, DebugOptions, the debug GUI, the screen fader). Its Awake boots the app in the
		/// first scene, which holds only its camera; each scene holds its own (BuildCamera).
		/// </summary>
		public static AppManager BuildApp()
		{
			BuildCamera();
			var app = new GameObject("App");
			app.SetActive(false);

			var gui = Child(app, "Gui").AddComponent<GuiManager>();
			Child(gui.gameObject, "UI Root").AddComponent<UIRoot>();
			gui.nguiAtlas = Child(gui.gameObject, "Atlas").AddComponent<UIAtlas>();
			gui.underlay = Child(gui.gameObject, "Underlay");
			gui.underlay.SetActive(false);
			var pause = AddScreen<NGUI_TitlePause>(gui);
			pause.settingsButton = Child(pause.gameObject, "Settings").AddComponent<UIButton>();
			pause.quitDesktopButton = Child(pause.gameObject, "Quit").AddComponent<UIButton>();
			pause.backButton = Child(pause.gameObject, "Back").AddComponent<UIButton>();
			var missionPause = AddScreen<NGUI_MissionPause>(gui);
			missionPause.highScoreButton = LabelledButton(missionPause.gameObject, "Highscores");
			missionPause.ghostButton = LabelledButton(missionPause.gameObject, "Ghosts");
			missionPause.restartButton = LabelledButton(missionPause.gameObject, "Restart");
			missionPause.settingsButton = LabelledButton(missionPause.gameObject, "Settings");
			missionPause.galaxyButton = LabelledButton(missionPause.gameObject, "Galaxy");
			missionPause.titleButton = LabelledButton(missionPause.gameObject, "Title");
			missionPause.backButton = LabelledButton(missionPause.gameObject, "Back");
			var floaty = EngineHost.Prefab("Floaty");
			Child(floaty, "Text").AddComponent<TextMeshPro>();
			floaty.AddComponent<FloatyScript>();
			gui.prefabs = new GuiPrefabs { FloatyPrefab = floaty.transform };

			Child(app, "Players").AddComponent<PlayersManager>();
			var palettes = Child(app, "Palettes").AddComponent<PaletteManager>();
			// Each key colour's blue and green pick its own block of the lookup texture.
			palettes.bodyColorMid1 = new Color32(0, 20, 20, 255);
			palettes.bodyColorMid2 = new Color32(0, 20, 60, 255);
			palettes.bodyColorDark = new Color32(0, 20, 100, 255);
			palettes.bodyColorLight = new Color32(0, 20, 140, 255);
			palettes.bellyColorLight = new Color32(0, 60, 20, 255);
			palettes.bellyColorDark = new Color32(0, 60, 60, 255);
			palettes.bootsColorLight = new Color32(0, 100, 20, 255);
			palettes.bootsColorDark = new Color32(0, 100, 60, 255);
			palettes.jetsColorLight = new Color32(0, 140, 20, 255);
			palettes.jetsColorDark = new Color32(0, 140, 60, 255);
			Child(app, "DebugOptions").AddComponent<DebugOptions>();
			Child(app, "DebugGui").AddComponent<DebugGuiScript>();
			var fader = Child(app, "ScreenFader");
			fader.AddComponent<tk2dSprite>();
			fader.AddComponent<ScreenFader>();

			var manager = app.AddComponent<AppManager>();
			app.SetActive(true);
			return manager;
		}

		// A button of an NGUI screen, with its label.
		static UIButton LabelledButton(GameObject screen, string name)
		{
			var button = Child(screen, name);
			Child(button, "Label").AddComponent<TextMeshPro>();
			return button.AddComponent<UIButton>();
		}

		/// <summary>
		/// The scene's game camera (it registers as AppManager.Camera): pixel-perfect sizing on its
		/// own object, the listener, and the blockers at the edges of its view; it keeps to the
		/// level's bounds when the level has them.
		/// </summary>
		public static CameraScript BuildCamera()
		{
			var go = new GameObject("GameCamera");
			go.SetActive(false);
			go.AddComponent<Camera>();
			go.AddComponent<AudioListener>();
			go.AddComponent<PixelPerfectCamera>();
			var edges = Child(go, "EdgeBlockers");
			var blockers = edges.AddComponent<CameraEdgeBlockersScript>();
			blockers.leftEdge = Edge(edges, "Left", new Vector2(0.2f, 1));
			blockers.rightEdge = Edge(edges, "Right", new Vector2(0.2f, 1));
			blockers.topEdge = Edge(edges, "Top", new Vector2(1, 0.2f));
			blockers.bottomEdge = Edge(edges, "Bottom", new Vector2(1, 0.2f));
			var camera = go.AddComponent<CameraScript>();
			camera.lockToBounds = true;
			go.SetActive(true);
			return camera;
		}

		static Transform Edge(GameObject parent, string name, Vector2 size)
		{
			var edge = Child(parent, name);
			edge.AddComponent<BoxCollider2D>().size = size;
			return edge.transform;
		}

		/// <summary>
		/// A screen of the GUI, hidden until shown; an NGUI screen holds a panel.
		/// </summary>
		public static T AddScreen<T>(GuiManager gui, bool ngui = true) where T : GuiBehavior
		{
			var screen = Child(gui.gameObject, typeof(T).Name);
			screen.SetActive(false);
			if (ngui) {
				screen.AddComponent<UIPanel>();
			}
			return screen.AddComponent<T>();
		}

		/// <summary>
		/// The main menu scene: the camera and the menu with a button for each game type; single
		/// player and co-op lead to the save room.
		/// </summary>
		public static void RegisterMainMenu()
		{
			EngineHost.RegisterScene(LevelNames.MainMenu, () => {
				BuildCamera();
				var menu = new GameObject("MainMenu");
				menu.SetActive(false);
				var manager = menu.AddComponent<MainMenuManager>();
				manager.saveRoomScene = MenuScenes.SaveRoom;
				manager.singlePlayerButton = Child(menu, "SinglePlayer").AddComponent<UIButton>();
				manager.coopButton = Child(menu, "Coop").AddComponent<UIButton>();
				manager.versusButton = Child(menu, "Versus").AddComponent<UIButton>();
				manager.raceButton = Child(menu, "Race").AddComponent<UIButton>();
				menu.SetActive(true);
			});
		}

		/// <summary>
		/// Picks the game type as a player does: on the main menu, OK shows the buttons and the
		/// button clicked loads its scene.
		/// </summary>
		public static void ChooseOnMainMenu(System.Func<MainMenuManager, UIButton> button)
		{
			RegisterMainMenu();
			Application.LoadLevel(LevelNames.MainMenu);
			EngineHost.Step(2);
			EngineHost.Press(KeyCode.Return);
			EngineHost.Step();
			EngineHost.ReleaseAll();
			NGUIHost.Click(button(Object.FindObjectOfType<MainMenuManager>()).gameObject);
			EngineHost.Run(1f);
		}

		/// <summary>
		/// The main menu scene as a title: the camera, the title with its start button and
		/// animated logo.
		/// </summary>
		public static void RegisterTitle()
		{
			EngineHost.RegisterScene(LevelNames.MainMenu, () => {
				BuildCamera();
				var title = new GameObject("Title");
				title.SetActive(false);
				var manager = title.AddComponent<TitleScreenManager>();
				manager.startButton = Child(title, "StartButton").AddComponent<SimpleTouchControl>();
				var logo = Child(title, "Logo");
				logo.AddComponent<tk2dSprite>();
				logo.AddComponent<tk2dSpriteAnimator>();
				title.SetActive(true);
			});
		}

		/// <summary>
		/// A level scene as the host would set it up: the tile map with a floor, the start platform
		/// (tagged Respawn) at the origin, Rex, the game's HUD, the camera and the GameManager.
		/// </summary>
		public static void RegisterLevel(string scene)
		{
			RegisterLevel(scene, Vector3.zero);
		}

		/// <summary>
		/// A level scene whose start platform stands at start, with a floor of ground tiles under
		/// it. addObjects builds the level's other objects (checkpoints, coins, enemies...); it
		/// runs after Rex, the HUD and the camera are made and before the GameManager wakes.
		/// </summary>
		public static void RegisterLevel(string scene, Vector3 start, System.Action addObjects = null)
		{
			EngineHost.RegisterScene(scene, () => {
				// The GameManager runs before the level's other scripts (as its script execution
				// order sets it), and wakes once they are all in the scene.
				var manager = new GameObject("GameManager");
				manager.SetActive(false);
				manager.AddComponent<GameManager>();
				// The app prefab holds the Rex prefab that co-op players and ghosts are made from.
				if (AppManager.Players && !AppManager.Players.RexPrefab) {
					AppManager.Players.RexPrefab = BuildRexPrefab();
				}
				var tiles = BuildTileMap();
				FillGround(tiles, tiles.transform.position.x, tiles.transform.position.x + tiles.width * TileSize, start.y);
				var platform = new GameObject("StartPlatform");
				platform.tag = GameTags.Respawn;
				platform.transform.position = start;
				BuildRex();
				BuildGameGui();
				BuildCamera();
				if (addObjects != null) {
					addObjects();
				}
				manager.SetActive(true);
			});
		}

		/// <summary>
		/// World size of a ground tile (16 pixels at 100 pixels a unit).
		/// </summary>
		public const float TileSize = 0.16f;

		/// <summary>
		/// The level's tiles as the scene holds them: a "Bg1Tilemap" under an object with BgFixScript,
		/// which hands it to GameTileMaps. 256 x 128 tiles from (-20.48, -10.24); tile id 0 is ground.
		/// </summary>
		public static tk2dTileMap BuildTileMap()
		{
			var root = new GameObject("Tiles");
			root.SetActive(false);
			var layer = Child(root, "Bg1");
			var mapObject = Child(layer, "Bg1Tilemap");
			mapObject.transform.position = new Vector3(-128 * TileSize, -64 * TileSize, 0);
			var map = mapObject.AddComponent<tk2dTileMap>();
			map.width = 256;
			map.height = 128;
			map.data.tileSize = new Vector3(TileSize, TileSize, 0);
			map.data.tileInfo = new[] { new tk2dRuntime.TileMap.TileInfo() };
			root.AddComponent<BgFixScript>();
			root.SetActive(true);
			return map;
		}

		/// <summary>
		/// Fills with ground the row of tiles just below topY, from fromX to toX.
		/// </summary>
		public static void FillGround(tk2dTileMap map, float fromX, float toX, float topY)
		{
			for (float x = fromX + TileSize * 0.5f; x < toX; x += TileSize) {
				int tx, ty;
				if (map.GetTileAtPosition(new Vector3(x, topY - TileSize * 0.5f, 0), out tx, out ty)) {
					map.SetTile(tx, ty, 0, 0);
				}
			}
		}

		/// <summary>
		/// The level's HUD: texts for score, time, coins and combo, the pins it lays out, and the
		/// restart prompt shown when all players are dead.
		/// </summary>
		public static GameGuiScript BuildGameGui()
		{
			var hud = new GameObject("GameGui");
			hud.SetActive(false);
			var gui = hud.AddComponent<GameGuiScript>();
			gui.scoreText = Child(hud, "Score").AddComponent<TextMeshPro>();
			gui.timeText = Child(hud, "Time").AddComponent<TextMeshPro>();
			gui.coinsText = Child(hud, "Coins").AddComponent<TextMeshPro>();
			gui.coinComboText = Child(hud, "CoinCombo").AddComponent<TextMeshPro>();
			gui.coinComboGui = Child(hud, "CoinComboGui").transform;
			gui.restartPrompt = Child(hud, "RestartPrompt").transform;
			var prompt = gui.restartPrompt.gameObject.AddComponent<RestartPromptScript>();
			prompt.restartButton = Child(prompt.gameObject, "Restart").AddComponent<SimpleTouchControl>();
			prompt.checkpointButton = Child(prompt.gameObject, "Checkpoint").AddComponent<SimpleTouchControl>();
			gui.topLeftPin = Child(hud, "TopLeft").transform;
			gui.topCenterPin = Child(hud, "TopCenter").transform;
			gui.topRightPin = Child(hud, "TopRight").transform;
			gui.bottomLeftPin = Child(hud, "BottomLeft").transform;
			gui.bottomCenterPin = Child(hud, "BottomCenter").transform;
			hud.SetActive(true);
			return gui;
		}

		/// <summary>
		/// Rex as his prefab holds him, in the scene: body physics and contact scripts, the body,
		/// dash, drop, rocket and flip colliders, boot particles, the view with the animated body
		/// and head sprites, thruster settings and the prefabs he spawns (jetshots, poofs, corpses,
		/// the ghost).
		/// </summary>
		public static PlayerScript BuildRex()
		{
			var rex = new GameObject("Rex");
			rex.SetActive(false);
			var player = AddRexParts(rex);
			rex.SetActive(true);
			return player;
		}

		/// <summary>
		/// The Rex prefab asset (PlayersManager.RexPrefab): Instantiate gives a Rex in the scene.
		/// </summary>
		public static Transform BuildRexPrefab()
		{
			var rex = EngineHost.Prefab("Rex");
			AddRexParts(rex);
			return rex.transform;
		}

		static PlayerScript AddRexParts(GameObject rex)
		{
			rex.tag = GameTags.Player;
			rex.AddComponent<Rigidbody2D>();
			var view = Child(rex, "View");
			var body = Child(view, "Body");
			body.AddComponent<Renderer>();
			var bodySprite = body.AddComponent<tk2dSprite>();
			var animator = body.AddComponent<tk2dSpriteAnimator>();
			animator.Library = BuildRexAnimations(bodySprite);
			var head = Child(view, "Head");
			head.transform.localPosition = new Vector3(0, 0.06f, 0);
			head.AddComponent<Renderer>();
			var headSprite = head.AddComponent<tk2dSprite>();

			// Contacts reach PlayerCollisions (on the body with the Rigidbody2D) from these colliders.
			var bodyColliders = PlayerCollider(rex, "BodyColliders", GameTags.Player, false);
			var dashColliders = PlayerCollider(rex, "DashColliders", GameTags.Player, false);
			var dropColliders = PlayerCollider(rex, "DropColliders", GameTags.ButtCollider, false);
			var rocketColliders = PlayerCollider(rex, "RocketColliders", GameTags.RocketCollider, false);
			var flipColliders = PlayerCollider(rex, "FlipColliders", GameTags.FlipCollider, true);

			var collisions = rex.AddComponent<PlayerCollisions>();
			collisions.groundChecker = Child(rex, "Ground").transform;
			collisions.groundChecker.localPosition = new Vector3(0, -0.15f, 0);
			collisions.ceilingChecker = Child(rex, "Ceiling").transform;
			collisions.ceilingChecker.localPosition = new Vector3(0, 0.14f, 0);
			collisions.wallChecker = Child(rex, "Wall").transform;
			collisions.wallChecker.localPosition = new Vector3(0.1f, 0, 0);
			var dashHead = Child(dashColliders.gameObject, "DashHead");
			dashHead.transform.localPosition = new Vector3(0.1f, 0.05f, 0);
			dashHead.AddComponent<BoxCollider2D>().isTrigger = true;
			collisions.dashHeadCollider = dashHead.AddComponent<ColliderDispatcher>();
			collisions.flipCollider = flipColliders.gameObject.AddComponent<ColliderDispatcher>();
			var boots = Child(rex, "BootParticles").AddComponent<BootParticlesScript>();
			boots.leftBoot = Child(boots.gameObject, "Left").AddComponent<ParticleSystem>();
			boots.rightBoot = Child(boots.gameObject, "Right").AddComponent<ParticleSystem>();
			boots.dashBoot = Child(boots.gameObject, "Dash").AddComponent<ParticleSystem>();
			var shotSpawn = Child(rex, "ShotSpawn").transform;
			shotSpawn.localPosition = new Vector3(-0.1f, 0, 0);

			var player = rex.AddComponent<PlayerScript>();
			player.animator = animator;
			player.bodySprite = bodySprite;
			player.headSprite = headSprite;
			player.bodyColliders = bodyColliders;
			player.dashColliders = dashColliders;
			player.dropColliders = dropColliders;
			player.rocketColliders = rocketColliders;
			player.flipColliders = flipColliders;
			player.shotSpawnPosition = shotSpawn;
			player.thrusterProps = new PlayerThrusterProps {
				DashDuration = 0.4f,
				dashCooldown = 0.2f,
				hzJumpBoostValues = new[] { 1f, 1.25f, 1.5f, 1.75f },
				vtJumpBoostValues = new[] { 1f, 1.1f, 1.2f, 1.3f }
			};
			player.prefabs = new PlayerPrefabs {
				JetshotPrefab = BuildJetshotPrefab("Jetshot"),
				JetshotProjectilePrefab = BuildJetshotPrefab("JetshotProjectile"),
				poofPrefab = BuildSpritePrefab("Poof"),
				airPoofPrefab = BuildSpritePrefab("AirPoof"),
				airPoofSmallPrefab = BuildSpritePrefab("AirPoofSmall"),
				corpsePrefab = BuildSpritePrefab("Corpse"),
				corpseGlob = BuildSpritePrefab("CorpseGlob"),
				globDeath = BuildSpritePrefab("GlobDeath"),
				ghostPrefab = BuildGhostPrefab()
			};
			player.coinsPerBonusLevel = new[] { 5, 10, 20 };
			return player;
		}

		// A set of Rex's colliders, switched on and off by PlayerApi.
		static Transform PlayerCollider(GameObject rex, string name, string tag, bool isTrigger)
		{
			var colliders = Child(rex, name);
			colliders.tag = tag;
			colliders.AddComponent<BoxCollider2D>().isTrigger = isTrigger;
			return colliders.transform;
		}

		// Rex's clips (the art is missing: frames are blank sprites). Frame counts follow the head
		// table where it lists the clip; idles, dash, drop and rocket loop, the others play once.
		static tk2dSpriteAnimation BuildRexAnimations(tk2dSprite sprite)
		{
			var library = EngineHost.Prefab("RexAnimations").AddComponent<tk2dSpriteAnimation>();
			var once = tk2dSpriteAnimationClip.WrapMode.Once;
			var loop = tk2dSpriteAnimationClip.WrapMode.Loop;
			library.clips = new[] {
				Clip(sprite, RexAnims.Idle, 17, loop), Clip(sprite, RexAnims.IdleFast, 16, loop),
				Clip(sprite, RexAnims.Jump, 3, once), Clip(sprite, RexAnims.JumpHz, 3, once),
				Clip(sprite, RexAnims.JumpHzFast, 3, once), Clip(sprite, RexAnims.Hover, 8, loop),
				Clip(sprite, RexAnims.Rocket, 7, loop), Clip(sprite, RexAnims.Drop, 4, loop),
				Clip(sprite, RexAnims.Flip, 4, once), Clip(sprite, RexAnims.Dash, 5, loop),
				Clip(sprite, RexAnims.WarpIn, 6, once), Clip(sprite, RexAnims.WarpOut, 6, once),
				Clip(sprite, RexAnims.Victory, 6, once), Clip(sprite, RexAnims.Chillin, 1, loop),
				Clip(sprite, RexAnims.Stasis, 2, tk2dSpriteAnimationClip.WrapMode.Single),
				Clip(sprite, RexAnims.Zap, 4, once), Clip(sprite, RexAnims.Burn, 4, once),
				Clip(sprite, RexAnims.Dead, 4, once), Clip(sprite, RexAnims.Pile, 1, once),
				Clip(sprite, RexAnims.PileBurnt, 1, once)
			};
			return library;
		}

		static tk2dSpriteAnimationClip Clip(tk2dSprite sprite, string name, int frames, tk2dSpriteAnimationClip.WrapMode wrapMode)
		{
			var clip = new tk2dSpriteAnimationClip { name = name, fps = 15f, wrapMode = wrapMode };
			clip.frames = new tk2dSpriteAnimationFrame[frames];
			for (int i = 0; i < frames; i++) {
				clip.frames[i] = new tk2dSpriteAnimationFrame { spriteId = sprite.GetSpriteIdByName(name + i) };
			}
			return clip;
		}

		/// <summary>
		/// A jetshot prefab: the shot (tagged KillJets, a trigger) with its animated sprite, ground
		/// checker, flame and hidden explosion.
		/// </summary>
		public static Transform BuildJetshotPrefab(string name)
		{
			var shot = EngineHost.Prefab(name);
			shot.tag = GameTags.KillJets;
			var sprite = Child(shot, "Sprite");
			sprite.AddComponent<Renderer>();
			sprite.AddComponent<tk2dSprite>();
			sprite.AddComponent<tk2dSpriteAnimator>();
			var groundChecker = Child(shot, "GroundChecker");
			groundChecker.transform.localPosition = new Vector3(0, -0.03f, 0);
			var flame = Child(shot, "Shot");
			var explosion = Child(shot, "Explosion");
			explosion.SetActive(false);
			shot.AddComponent<BoxCollider2D>().isTrigger = true;
			var script = shot.AddComponent<JetshotScript>();
			script.groundChecker = groundChecker.transform;
			script.shot = flame.transform;
			script.exposion = explosion.transform;
			return shot.transform;
		}

		// A prefab that is only a sprite (poofs, corpses).
		static Transform BuildSpritePrefab(string name)
		{
			var prefab = EngineHost.Prefab(name);
			var sprite = Child(prefab, "Sprite");
			sprite.AddComponent<Renderer>();
			sprite.AddComponent<tk2dSprite>();
			sprite.AddComponent<tk2dSpriteAnimator>();
			return prefab.transform;
		}

		// The ghost rider prefab: GhostRider with its name tag; its Rex comes from the Rex prefab.
		static Transform BuildGhostPrefab()
		{
			var ghost = EngineHost.Prefab("Ghost");
			var nameText = Child(ghost, "Name").AddComponent<TextMeshPro>();
			ghost.AddComponent<GhostRider>().ghostNameText = nameText;
			return ghost.transform;
		}

		public static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform);
			return child;
		}

		/// <summary>
		/// A child the scene holds switched off until the game shows it.
		/// </summary>
		public static Transform Hidden(GameObject parent, string name)
		{
			var child = Child(parent, name);
			child.SetActive(false);
			return child.transform;
		}
	}
}
