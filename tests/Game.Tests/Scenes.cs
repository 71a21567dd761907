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
		/// The app prefab: AppManager with its parts as children (GuiManager with its screens,
		/// PlayersManager, PaletteManager, DebugOptions, the screen fader) and the game camera.
		/// Its Awake boots the app.
		/// </summary>
		public static AppManager BuildApp()
		{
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

			Child(app, "Players").AddComponent<PlayersManager>();
			Child(app, "Palettes").AddComponent<PaletteManager>();
			Child(app, "DebugOptions").AddComponent<DebugOptions>();
			var fader = Child(app, "ScreenFader");
			fader.AddComponent<tk2dSprite>();
			fader.AddComponent<ScreenFader>();

			var camera = Child(app, "Camera");
			camera.AddComponent<Camera>();
			camera.AddComponent<CameraScript>();
			Child(camera, "PixelCamera").AddComponent<PixelPerfectCamera>();

			var manager = app.AddComponent<AppManager>();
			app.SetActive(true);
			return manager;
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
		/// The main menu scene: the title with its start button and animated logo.
		/// </summary>
		public static void RegisterMainMenu()
		{
			EngineHost.RegisterScene(LevelNames.MainMenu, () => {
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
		/// A level scene as the host would set it up: Rex, the game's HUD and the GameManager.
		/// </summary>
		public static void RegisterLevel(string scene)
		{
			EngineHost.RegisterScene(scene, () => {
				BuildRex();
				BuildGameGui();
				new GameObject("GameManager").AddComponent<GameManager>();
			});
		}

		/// <summary>
		/// The level's HUD: texts for score, time, coins and combo, and the pins it lays out.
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
			gui.topLeftPin = Child(hud, "TopLeft").transform;
			gui.topCenterPin = Child(hud, "TopCenter").transform;
			gui.topRightPin = Child(hud, "TopRight").transform;
			gui.bottomLeftPin = Child(hud, "BottomLeft").transform;
			gui.bottomCenterPin = Child(hud, "BottomCenter").transform;
			hud.SetActive(true);
			return gui;
		}

		/// <summary>
		/// Rex as his prefab holds him: body physics and contact scripts, boot particles, and the
		/// view with the animated body and head sprites.
		/// </summary>
		public static PlayerScript BuildRex()
		{
			var rex = new GameObject("Rex");
			rex.SetActive(false);
			rex.AddComponent<Rigidbody2D>();
			var view = Child(rex, "View");
			var body = Child(view, "Body");
			body.AddComponent<Renderer>();
			var bodySprite = body.AddComponent<tk2dSprite>();
			var animator = body.AddComponent<tk2dSpriteAnimator>();
			var head = Child(view, "Head");
			head.AddComponent<Renderer>();
			var headSprite = head.AddComponent<tk2dSprite>();

			var collisions = rex.AddComponent<PlayerCollisions>();
			collisions.groundChecker = Child(rex, "Ground").transform;
			collisions.ceilingChecker = Child(rex, "Ceiling").transform;
			collisions.wallChecker = Child(rex, "Wall").transform;
			collisions.dashHeadCollider = Child(rex, "DashHead").AddComponent<ColliderDispatcher>();
			collisions.flipCollider = Child(rex, "Flip").AddComponent<ColliderDispatcher>();
			var boots = Child(rex, "BootParticles").AddComponent<BootParticlesScript>();
			boots.leftBoot = Child(boots.gameObject, "Left").AddComponent<ParticleSystem>();
			boots.rightBoot = Child(boots.gameObject, "Right").AddComponent<ParticleSystem>();
			boots.dashBoot = Child(boots.gameObject, "Dash").AddComponent<ParticleSystem>();

			var player = rex.AddComponent<PlayerScript>();
			player.animator = animator;
			player.bodySprite = bodySprite;
			player.headSprite = headSprite;
			player.thrusterProps = new PlayerThrusterProps {
				hzJumpBoostValues = new[] { 1f, 1.25f },
				vtJumpBoostValues = new[] { 1f, 1.1f }
			};
			player.prefabs = new PlayerPrefabs();
			player.coinsPerBonusLevel = new[] { 5, 10, 20 };
			rex.SetActive(true);
			return player;
		}

		public static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform);
			return child;
		}
	}
}
