/*
 * Plays the FlowRider level as Rex and checks warp-in, the clock, pausing, dashes and shots,
 * skins, and deaths. MissionHost.Start writes a fresh save in the chosen mode and difficulty. It
 * then registers and loads the level with Rex at a start point and returns GameManager's player 1.
 * Tests advance time with EngineHost.Run or Step and press keys with Tap, which takes two frames.
 * Touch supplies hazards by firing a trigger enter from a tagged collider against Rex's body.
 */
using System.IO;
using System.Linq;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MissionTests : GameTest
	{
		[Fact]
		public void G1_TimedLevelWarpsRexInThenTheClockRunsOnJump()
		{
			var rex = MissionHost.Start(LevelNames.FlowRider, new Vector3(2, 0, 0));
			EngineHost.Run(1f);
			// After one second Rex is still warping in.
			Assert.Equal(PlayerStateType.WarpIn, rex.model.CurrentState);
			EngineHost.Run(2f);

			// Three seconds after the load, Rex waits in Stasis 0.14 above his start point, and
			// the clock has not started.
			Assert.Equal(PlayerStateType.Stasis, rex.model.CurrentState);
			Assert.Equal(2f, rex.Pos.x, 3);
			Assert.Equal(0.14f, rex.Pos.y, 3);
			Assert.Equal(0f, GameManager.ClockTime);
			Assert.Equal(LayerMask.NameToLayer("Player1"), rex.gameObject.layer);

			// Z, held from here on, is the jump: Rex leaves Stasis and the clock passes 0.3 within
			// 0.5 s.
			EngineHost.Press(KeyCode.Z);
			EngineHost.Run(0.5f);
			Assert.Equal(PlayerStateType.Normal, rex.model.CurrentState);
			Assert.True(GameManager.ClockTime > 0.3f);
		}

		[Fact]
		public void G2_PauseBackThenRestartWarpsInQuicker()
		{
			var rex = MissionHost.Start(LevelNames.FlowRider, Vector3.zero);
			EngineHost.Run(3f);
			var pause = AppManager.Gui.Find<NGUI_MissionPause>();

			// Esc opens the mission pause and stops time, and Back resumes at scale 1 on the Game
			// screen.
			MissionHost.Tap(KeyCode.Escape);
			Assert.Same(pause, AppManager.Gui.ActiveGui);
			Assert.Equal(0f, Time.timeScale);
			NGUIHost.Click(pause.backButton.gameObject);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(GuiScreen.Game, AppManager.Gui.currentScreen);

			MissionHost.Tap(KeyCode.Escape);
			// Restart replaces Rex with a new player 1 two frames later, counts one retry and
			// warps in after 0.25 s.
			NGUIHost.Click(pause.restartButton.gameObject);
			EngineHost.Step(2);
			var retry = GameManager.instance.player1;
			Assert.NotSame(rex, retry);
			Assert.Equal(1, Stats.mission.numRetries);
			Assert.Equal(PlayerStateType.WarpIn, retry.model.CurrentState);
			Assert.Equal(0.25f, retry.model.warpInState.spawnDelay);
		}

		[Fact]
		public void G2_ArcadeRexWaitsOnTheMissionStartScreenUntilPauseIsLeft()
		{
			// beforeLoad runs after the app is built and before the scene loads, so the
			// MissionStartGui prefab is ready when the mission starts.
			var rex = MissionHost.Start(LevelNames.FlowRider, Vector3.zero, GameModes.ArcadeRex, beforeLoad: () => {
				var prefab = EngineHost.Prefab("MissionStartGui");
				var startButton = Scenes.Child(prefab, "Start").AddComponent<SimpleTouchControl>();
				prefab.AddComponent<MissionStartGui>().startButton = startButton;
				AppManager.Gui.prefabs.MissionStartGui = prefab.transform;
			});
			EngineHost.Run(3f);
			// The start screen holds time at 0, so Rex stays in WarpIn even after 3 s.
			Assert.Equal(GuiScreen.MissionStart, AppManager.Gui.currentScreen);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(PlayerStateType.WarpIn, rex.model.CurrentState);

			MissionHost.Tap(KeyCode.Escape);
			Assert.IsType<NGUI_MissionPause>(AppManager.Gui.ActiveGui);
			NGUIHost.Click(((NGUI_MissionPause)AppManager.Gui.ActiveGui).backButton.gameObject);
			EngineHost.Run(3f);
			Assert.Equal(GuiScreen.Game, AppManager.Gui.currentScreen);
			Assert.Equal(PlayerStateType.Stasis, rex.model.CurrentState);
		}

		[Fact]
		public void G3_DashInTheAirFiresTwoShotsAndEndsAtAWall()
		{
			var rex = MissionHost.Start(LevelNames.FlowRider, Vector3.zero);
			EngineHost.Run(3f);
			// Right stays held through the jump, so both the animator clip and the model show the
			// horizontal jump.
			EngineHost.Press(KeyCode.RightArrow);
			MissionHost.Tap(KeyCode.Z);
			Assert.Equal(RexAnims.JumpHz, rex.animator.CurrentClip.name);
			Assert.Equal(RexAnims.JumpHz, rex.model.CurrentAnimation);
			Assert.True(rex.model.IsJumping);

			MissionHost.Tap(KeyCode.X);
			Assert.Equal(PlayerStateType.Dash, rex.model.CurrentState);
			Assert.Equal(0f, rex.Rigidbody.gravityScale);
			// The air dash turns gravity off and fires two of Rex's shots with no vertical speed.
			Assert.Equal(2, Object.FindObjectsOfType<JetshotScript>().Count(s => s.owner == rex && s.vel.y == 0));

			var wall = new GameObject("Wall").AddComponent<BoxCollider2D>();
			// The dash head collider meeting a wall ends the dash within 0.25 s and brings gravity
			// back to 1.
			EngineHost.TriggerEnter(rex.collisionScript.dashHeadCollider.GetComponent<Collider2D>(), wall);
			EngineHost.Run(0.25f);
			Assert.Equal(PlayerStateType.Normal, rex.model.CurrentState);
			Assert.Equal(1f, rex.Rigidbody.gravityScale);

			// A jump pressed in a second dash chains into a fast jump, which Idle must not cut.
			MissionHost.Tap(KeyCode.X);
			MissionHost.Tap(KeyCode.Z);
			EngineHost.Run(0.25f);
			Assert.Equal(RexAnims.JumpHzFast, rex.animator.CurrentClip.name);
			Assert.True(rex.model.IsJumping);
		}

		[Fact]
		public void G4_JetshotStunsAPatrollerButNotItsOwner()
		{
			PatrollerScript patroller = null;
			var rex = MissionHost.Start(LevelNames.FlowRider, Vector3.zero, addObjects: () => {
				patroller = Hazards.Patroller(new Vector3(0, 0.05f, 0), 0.5f);
			});
			EngineHost.Run(3f);
			var patrollerCollider = patroller.GetComponentInChildren<Collider2D>();

			MissionHost.Tap(KeyCode.Z);
			// Tap spends two frames and no shot exists yet. After 0.05 s more there is exactly
			// one, moving down.
			Assert.Empty(Object.FindObjectsOfType<JetshotScript>());
			EngineHost.Run(0.05f);
			var shot = Object.FindObjectsOfType<JetshotScript>().Single();
			Assert.True(shot.vel.y < 0);
			// The shot touches its owner first, which must not hurt Rex, and then the patroller,
			// which is stunned until some time before 2.1 s have passed.
			EngineHost.TriggerEnter(shot.GetComponent<Collider2D>(), rex.GetComponentInChildren<Collider2D>());
			EngineHost.TriggerEnter(shot.GetComponent<Collider2D>(), patrollerCollider);

			Assert.True(patroller.IsStunned);
			Assert.True(rex.model.IsAlive);
			Assert.Equal(PlayerStateType.Normal, rex.model.CurrentState);
			EngineHost.Run(2.1f);
			Assert.False(patroller.IsStunned);
		}

		[Fact]
		public void G5_SecondPlayersSavedPaletteColoursRex()
		{
			var rex = MissionHost.Start(LevelNames.FlowRider, Vector3.zero);
			// Each palette sets only one colour, so the pixels checked below show which palette
			// filled them.
			var red = new ColorPalletteData { name = "Red", mid1 = new PaletteColor { c32 = new Color32(200, 0, 0, 255) } };
			var blue = new ColorPalletteData { name = "Blue", mid2 = new PaletteColor { c32 = new Color32(0, 0, 200, 255) } };
			AppManager.Palettes.SetPalletteList(new[] { red, blue });
			// player2 holds the skin with playerId 1: body Red and Red, boots Blue and jets Red.
			AppManager.CurrentSave.Skins.player2 = new PlayerSkin {
				playerId = 1, body = new BodyPalletteData("Red", "Red"), boots = blue, jets = red
			};

			rex.api.LoadSkinForPlayer(1);

			Assert.Equal("Seltemex/PalletteSwapper", rex.material.shader.name);
			Assert.Same(rex.material, rex.bodySprite.GetComponent<Renderer>().material);
			var texture = (Texture2D)rex.material.GetTexture("_PaletteTex");
			// The bound texture must be the cached swap texture for the skin's body pair, boots
			// and jets, in that order.
			Assert.Same(AppManager.Palettes.GetSwapTexture("Red", "Red", "Blue", "Red"), texture);
			var palettes = AppManager.Palettes;
			// The palette's reference colours hold pixel coordinates, x in b and y in g. The body
			// mid1 pixel must be red.mid1 and the boots light pixel blue.mid2.
			Assert.Equal(red.mid1.c32, (Color32)texture.GetPixel(palettes.bodyColorMid1.b, palettes.bodyColorMid1.g));
			Assert.Equal(blue.mid2.c32, (Color32)texture.GetPixel(palettes.bootsColorLight.b, palettes.bootsColorLight.g));
		}

		[Fact]
		public void G6_SpikesKillRexTheClockGainsASecondThenHeRespawns()
		{
			var rex = MissionHost.Start(LevelNames.FlowRider, new Vector3(2, 0, 0));
			EngineHost.Run(3f);
			MissionHost.Tap(KeyCode.Z);
			while (GameManager.ClockTime < 10f) {
				EngineHost.Step();
			}
			float clock = GameManager.ClockTime;

			MissionHost.Touch(rex, GameTags.KillPlayer);
			Assert.Equal(PlayerStateType.Dead, rex.model.CurrentState);
			EngineHost.Run(1f);
			// The clock is one second ahead after 1 s and still reads clock + 1 after 4.5 s more.
			// So the second comes from the death, and the clock stands still until the respawn.
			Assert.Equal(clock + 1f, GameManager.ClockTime, 3);

			EngineHost.Run(4.5f);
			Assert.Equal(PlayerStateType.Stasis, rex.model.CurrentState);
			// Rex respawns in Stasis at his start point, 0.14 up, just as on the first warp-in.
			Assert.Equal(new Vector3(2, 0.14f, 0), rex.Pos);
			Assert.Equal(clock + 1f, GameManager.ClockTime, 3);
			Assert.Equal(1, GameManager.instance.allDeathCount);
		}

		[Fact]
		public void G6_OnEasyRexSurvivesOneHitAndIsSparedForEightTenths()
		{
			var rex = MissionHost.Start(LevelNames.FlowRider, Vector3.zero, difficulty: GameDifficulty.Easy);
			EngineHost.Run(3f);
			MissionHost.Tap(KeyCode.Z);

			// On Easy the first hit is survived. A second at 0.7 s falls within the 0.8 s grace,
			// and a third at 0.9 s kills.
			MissionHost.Touch(rex, GameTags.KillPlayerElectric);
			EngineHost.Run(0.7f);
			MissionHost.Touch(rex, GameTags.KillPlayerElectric);
			Assert.True(rex.model.IsAlive);
			EngineHost.Run(0.2f);
			MissionHost.Touch(rex, GameTags.KillPlayerElectric);
			Assert.Equal(PlayerStateType.Dead, rex.model.CurrentState);
		}

		[Fact]
		public void G6_RageQuitRexWithNoLivesLeftEndsTheRun()
		{
			var rex = MissionHost.Start(LevelNames.FlowRider, Vector3.zero, GameModes.RageQuitRex);
			var lost = MissionHost.AddRageQuitScreens();
			AppManager.CurrentSave.NumLives = 0;
			EngineHost.Run(3f);
			MissionHost.Tap(KeyCode.Z);

			MissionHost.Touch(rex, GameTags.KillPlayer);
			EngineHost.Run(3f);
			// With no lives left, the death takes lives to -1 and shows the lost end screen while
			// Rex stays dead.
			Assert.Equal(-1, AppManager.CurrentSave.NumLives);
			Assert.Same(lost, AppManager.Gui.ActiveGui);
			Assert.True(lost.loseContent.activeSelf);
			Assert.Equal(PlayerStateType.Dead, rex.model.CurrentState);
		}
	}

	/// <summary>
	/// A mission as the host starts it: the app, a save in the given mode, the level scene loaded.
	/// </summary>
	static class MissionHost
	{
		public static PlayerScript Start(string scene, Vector3 start, GameModes mode = GameModes.SpeedRun,
			GameDifficulty difficulty = GameDifficulty.Hard, System.Action addObjects = null, System.Action beforeLoad = null)
		{
			// Writes a new game in the given mode and difficulty to the save file before the app
			// is built.
			SaveFileManager.Init(Path.Combine(EngineHost.PersistentDataPath, AppManager.SaveFileName));
			SaveFileManager.SaveData.NewGame(mode, 0, difficulty);
			SaveFileManager.Save();
			// addObjects is handed to the level scene's builder, so its objects are built with the
			// level.
			Scenes.RegisterLevel(scene, start, addObjects);
			Scenes.BuildApp();
			if (beforeLoad != null) {
				beforeLoad();
			}
			Application.LoadLevel(scene);
			// The scene loads at the end of the first frame; its scripts start in the second.
			EngineHost.Step(2);
			return GameManager.instance.player1;
		}

		/// <summary>
		/// Something tagged tag (spikes, a laser...) touches Rex's body.
		/// </summary>
		public static void Touch(PlayerScript rex, string tag)
		{
			// The object is named and tagged with tag, its collider is a trigger, and the enter is
			// fired directly against Rex's body collider.
			var hazard = new GameObject(tag);
			hazard.tag = tag;
			var collider = hazard.AddComponent<BoxCollider2D>();
			collider.isTrigger = true;
			EngineHost.TriggerEnter(collider, rex.bodyColliders.GetComponent<Collider2D>());
		}

		/// <summary>
		/// The game-over screen and the Rage Quit Rex end-of-run screen, which it shows for a lost run.
		/// </summary>
		public static RageQuitRexGameOverGui AddRageQuitScreens()
		{
			var gameOver = Scenes.AddScreen<NGUI_GameOver>(AppManager.Gui);
			gameOver.radEnding = Scenes.Child(gameOver.gameObject, "Rad");
			gameOver.sadEnding = Scenes.Child(gameOver.gameObject, "Sad");
			gameOver.badEnding = Scenes.Child(gameOver.gameObject, "Bad");
			gameOver.continueButton = Scenes.Child(gameOver.gameObject, "Continue").AddComponent<SimpleTouchControl>();
			// Both screens are added with their fields filled, but only the Rage Quit Rex screen
			// is returned.
			var rageQuit = Scenes.AddScreen<RageQuitRexGameOverGui>(AppManager.Gui);
			rageQuit.timeText = Scenes.Child(rageQuit.gameObject, "Time").AddComponent<TextMeshPro>();
			rageQuit.rankText = Scenes.Child(rageQuit.gameObject, "Rank").AddComponent<TextMeshPro>();
			rageQuit.treasureTeaserText = Scenes.Child(rageQuit.gameObject, "Teaser").AddComponent<TextMeshPro>();
			rageQuit.winContent = Scenes.Child(rageQuit.gameObject, "Win");
			rageQuit.loseContent = Scenes.Child(rageQuit.gameObject, "Lose");
			rageQuit.continueButton = Scenes.Child(rageQuit.gameObject, "Continue").AddComponent<SimpleTouchControl>();
			rageQuit.underlay = Scenes.Child(rageQuit.gameObject, "Underlay").transform;
			return rageQuit;
		}

		/// <summary>
		/// Holds the keys for one frame.
		/// </summary>
		public static void Tap(params KeyCode[] keys)
		{
			EngineHost.Press(keys);
			EngineHost.Step();
			// The release gets its own frame, so each Tap takes two frames and leaves the keys up.
			EngineHost.Release(keys);
			EngineHost.Step();
		}
	}
}
