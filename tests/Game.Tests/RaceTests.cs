/*
 * Tests a four-race Egg Cup from the race lobby to the game-over screen, and checks that racers
 * respawn at their own checkpoint. The Race helpers register scene builders with EngineHost:
 * RegisterLoader registers the four EggRace scenes and a loader scene whose PvPRaceTypes lists
 * them by name, RegisterLobby builds the cup lobby, and BuildScreens adds the results and
 * standings screens. Each test first calls Versus.BuildApp, which clears the static match state
 * and selects the Egg Cup, then Versus.Join to add players before any scene loads. All waits are
 * simulated seconds passed to EngineHost.Run.
 */
using System.Linq;
using InControl;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RaceTests : GameTest
	{
		[Fact]
		public void P8_ACupOfFourRacesScoresPlacesAndEndsOnGameOver()
		{
			Versus.BuildApp();
			Race.BuildScreens(AppManager.Gui);
			var pads = Versus.Join(4);
			Race.RegisterLobby();
			Race.RegisterLoader();
			Application.LoadLevel(LevelNames.PvPRaceLobby);
			EngineHost.Run(3f);

			var lobby = Object.FindObjectOfType<PvPRaceLobbyManager>();
			Assert.Equal(PvPRaceTypes.EGG_CUP, PvPGameManager.selectedCup);
			var p1 = AppManager.Players.Player1.Instance;
			// The door is moved onto P1 so the trigger enter and the Up press both come from the
			// same player.
			lobby.startDoor.transform.position = p1.Pos;
			EngineHost.TriggerEnter(lobby.startDoor.GetComponent<Collider2D>(), p1.bodyColliders.GetComponent<Collider2D>());
			// Up stays held for two seconds while P1 is inside the door, and is released only
			// after the loader scene is running.
			pads[0].Press(InputControlType.DPadUp);
			EngineHost.Run(2f);
			pads[0].Release(InputControlType.DPadUp);

			// Points after each race: player 4 is left running in race 2 and gets nothing.
			int[][] totals = { new[] { 7, 5, 3, 1 }, new[] { 14, 10, 6, 1 }, new[] { 21, 15, 9, 2 }, new[] { 28, 20, 12, 3 } };
			// The rows of totals are cumulative per player slot. Races 1, 3 and 4 give 7, 5, 3 and
			// 1 points, and race 2 gives 7, 5, 3 and 0. Player 4 therefore ends on 1 + 0 + 1 + 1 =
			// 3.
			for (int race = 1; race <= 4; race++) {
				Assert.Equal(LevelNames.PvPRaceLoader, Application.loadedLevelName);
				// Six seconds cover loading the next race into the loader and the race's start.
				EngineHost.Run(6f);
				Assert.Equal(race, PvPGameManager.currentRound);
				// Each race scene creates a root object named after itself, so this confirms that
				// the race with this number is loaded.
				Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "EggRace" + race);
				Assert.Null(Object.FindObjectOfType<GameManager>());
				var racers = AppManager.Players.instances.ToList();
				Assert.Equal(4, racers.Count);
				// Each racer has a ring and a door of their own.
				Assert.Equal(4, Object.FindObjectsOfType<RingControlScript>().Length);
				Assert.Equal(4, Object.FindObjectsOfType<StarDoorScript>().Length);

				var finish = Object.FindObjectOfType<FinishSpinnerScript>();
				// The crossing order sets the places: players 1 to 3 finish first to third.
				Race.Cross(finish, racers[0]);
				Race.Cross(finish, racers[1]);
				Race.Cross(finish, racers[2]);
				// In race 2 player 4 never crosses. After nine seconds only three racers have
				// finished, and the race is still running. The further 1.5 and 4 seconds lead to
				// the results screen.
				if (race == 2) {
					EngineHost.Run(9f);
					Assert.Equal(3, Object.FindObjectOfType<RaceModeManager>().finishedPlayers.Count);
					EngineHost.Run(1.5f);
				} else {
					Race.Cross(finish, racers[3]);
				}
				EngineHost.Run(4f);

				// Player 4 has a results row in every race, including race 2, where he did not
				// finish.
				var results = Assert.IsType<NGUI_PvPRaceResults>(AppManager.Gui.ActiveGui);
				Assert.Equal(new[] { "Player 1", "Player 2", "Player 3", "Player 4" },
					results.GetComponentsInChildren<NGUI_PvPRaceResults_Renderer>().Select(r => r.nameText.text));
				Race.Ok();
				EngineHost.Run(4f);

				var standings = Assert.IsType<NGUI_PvPRaceStandings>(AppManager.Gui.ActiveGui);
				for (int i = 0; i < 4; i++) {
					// GetMatchScore takes the player slot, 0 to 3.
					Assert.Equal(totals[race - 1][i], PvPGameManager.GetMatchScore(i).value);
				}
				var rows = standings.GetComponentsInChildren<NGUI_PvPRaceStandings_Renderer>();
				// The standings rows show the same totals as text, in the same order.
				Assert.Equal(totals[race - 1].Select(t => t.ToString()), rows.Select(r => r.totalPointsText.text));
				Race.Ok();
				EngineHost.Run(1f);
			}

			// After the fourth standings screen the match ends. P1 holds the most points (28), so
			// P1 is the match winner.
			var gameOver = Assert.IsType<NGUI_PvPGameOver>(AppManager.Gui.ActiveGui);
			EngineHost.Run(5f);
			Assert.True(gameOver.rex1st.gameObject.activeSelf);
			Assert.Same(AppManager.Players.Player1.Instance, PvPGameManager.instance.GetMatchWinner());
		}

		[Fact]
		public void RacersStartAtTheStartAndRespawnAtTheirOwnCheckpoint()
		{
			Versus.BuildApp();
			var pads = Versus.Join(2);
			Race.RegisterLoader();
			Application.LoadLevel(LevelNames.PvPRaceLoader);
			// Seven seconds let the loader load the first race and bring both players in.
			EngineHost.Run(7f);
			var p1 = AppManager.Players.Player1.Instance;
			var p2 = AppManager.Players.Player2.Instance;
			var checkpoint = Object.FindObjectOfType<CheckpointPlatformScript>();
			// Both players are woken from the warp-in stasis before they are hit. P1 is still at
			// the start platform, which sits at the origin.
			Versus.Wake(pads[0]);
			Versus.Wake(pads[1]);
			Assert.Equal(0f, p1.Pos.x, 1);

			// Only P1 touches the checkpoint. After both deaths, P1 comes back at the checkpoint's
			// x and P2 at the start.
			EngineHost.TriggerEnter(checkpoint.GetComponent<Collider2D>(), p1.bodyColliders.GetComponent<Collider2D>());
			Versus.Hit(Versus.Spikes(), p1);
			Versus.Hit(Versus.Spikes(), p2);
			EngineHost.Run(4f);

			Assert.True(p1.model.IsAlive);
			Assert.True(p2.model.IsAlive);
			Assert.Equal(checkpoint.Pos.x, p1.Pos.x, 2);
			Assert.Equal(0f, p2.Pos.x, 1);
		}
	}

	/// <summary>
	/// The race lobby, the race loader and the races, as the host builds them.
	/// </summary>
	static class Race
	{
		/// <summary>
		/// The results screen (a row per finisher: head, name, time) and the standings screen (a row
		/// per finisher: head, name, points, new points, first-place mark, total time).
		/// </summary>
		public static void BuildScreens(GuiManager gui)
		{
			var results = Scenes.AddScreen<NGUI_PvPRaceResults>(gui);
			var row = Scenes.Child(results.gameObject, "Row");
			// The single row is kept as rendererPrefab, the template the screen copies for each
			// row.
			var result = row.AddComponent<NGUI_PvPRaceResults_Renderer>();
			result.rexHead = Head(row);
			result.nameText = Scenes.Child(row, "Name").AddComponent<TextMeshPro>();
			result.timeText = Scenes.Child(row, "Time").AddComponent<TextMeshPro>();
			results.rendererPrefab = result;

			var standings = Scenes.AddScreen<NGUI_PvPRaceStandings>(gui);
			row = Scenes.Child(standings.gameObject, "Row");
			var standing = row.AddComponent<NGUI_PvPRaceStandings_Renderer>();
			standing.rexHead = Head(row);
			standing.nameText = Scenes.Child(row, "Name").AddComponent<TextMeshPro>();
			standing.totalPointsText = Scenes.Child(row, "Total").AddComponent<TextMeshPro>();
			standing.newPointsText = Scenes.Child(row, "New").AddComponent<TextMeshPro>();
			standing.timeText = Scenes.Child(row, "Time").AddComponent<TextMeshPro>();
			standing.firstPlaceIcon = Scenes.Child(row, "FirstPlace");
			standings.rendererPrefab = standing;
		}

		/// <summary>
		/// The head object is given a Renderer and then a tk2dSprite, as the round-over rows are.
		/// </summary>
		static tk2dSprite Head(GameObject row)
		{
			var head = Scenes.Child(row, "Head");
			head.AddComponent<Renderer>();
			return head.AddComponent<tk2dSprite>();
		}

		/// <summary>
		/// The race lobby: the camera, platforms, the cup selector with its icon, the start door.
		/// </summary>
		public static void RegisterLobby()
		{
			EngineHost.RegisterScene(LevelNames.PvPRaceLobby, () => {
				Scenes.BuildCamera();
				Versus.Floor();
				var root = new GameObject("RaceLobby");
				// The root stays inactive while its fields are wired, so the components' Awake
				// runs only after the fields are set.
				root.SetActive(false);
				var lobby = root.AddComponent<PvPRaceLobbyManager>();
				lobby.warpPlatforms = Versus.Platforms(root);
				lobby.cupSelector = Versus.Selector(root, "Cups");
				lobby.raceIcon = Scenes.Child(root, "RaceIcon").AddComponent<tk2dSprite>();
				lobby.startDoor = Versus.Door("StartDoor", new Vector3(1.5f, 0, 0));
				root.SetActive(true);
			});
		}

		/// <summary>
		/// The race loader: the camera, the versus manager with the players' platforms, the race
		/// manager and the cups' scene lists. Each Egg Cup race is a scene, loaded into this one.
		/// </summary>
		public static void RegisterLoader()
		{
			// Each cup entry is a bare Object carrying only a race scene's name. The same name is
			// registered as a scene below, so the loader can load it.
			var eggCup = new Object[4];
			for (int i = 0; i < 4; i++) {
				var name = "EggRace" + (i + 1);
				eggCup[i] = new Object { name = name };
				RegisterRace(name);
			}
			EngineHost.RegisterScene(LevelNames.PvPRaceLoader, () => {
				Scenes.BuildCamera();
				var root = new GameObject("RaceLoader");
				root.SetActive(false);
				var pvp = root.AddComponent<PvPGameManager>();
				pvp.spawnPoints = Versus.Platforms(root);
				root.AddComponent<RaceModeManager>().pvpManager = pvp;
				root.AddComponent<PvPRaceTypes>().EggCup = eggCup;
				root.SetActive(true);
			});
		}

		/// <summary>
		/// A race level: its own game manager and HUD, floor, start platform, a ring, a star door,
		/// a checkpoint and the finish spinner.
		/// </summary>
		static void RegisterRace(string scene)
		{
			EngineHost.RegisterScene(scene, () => {
				// This root object named after the scene is what the cup test searches for.
				new GameObject(scene);
				var manager = new GameObject("GameManager");
				// The game manager stays inactive until the whole level is built, and is switched
				// on last.
				manager.SetActive(false);
				manager.AddComponent<GameManager>();
				Versus.Floor();
				var start = new GameObject("StartPlatform");
				// The Respawn tag marks the start platform at the origin. Racers without a
				// checkpoint respawn there.
				start.tag = GameTags.Respawn;
				Scenes.BuildGameGui();
				Level.Ring(new Vector3(0.6f, 0.2f, 0));
				Level.StarDoor(new Vector3(1f, 0.3f, 0));
				Level.Checkpoint(new Vector3(1.3f, 0, 0));

				var finish = new GameObject("FinishSpinner");
				// The finish stays inactive until its collider, dispatcher, sprites and particles
				// are attached.
				finish.SetActive(false);
				finish.transform.position = new Vector3(2f, 0.1f, 0);
				finish.AddComponent<BoxCollider2D>().isTrigger = true;
				finish.AddComponent<ColliderDispatcher>();
				var top = Scenes.Child(finish, "Top");
				top.AddComponent<tk2dSprite>();
				top.AddComponent<tk2dSpriteAnimator>();
				Scenes.Child(finish, "Particles").AddComponent<ParticleSystem>();
				finish.AddComponent<FinishSpinnerScript>();
				finish.SetActive(true);
				manager.SetActive(true);
			});
		}

		/// <summary>
		/// The racer runs through the finish.
		/// </summary>
		public static void Cross(FinishSpinnerScript finish, PlayerScript racer)
		{
			// The racer is placed on the finish first, so its position matches the trigger. One
			// Step then lets the crossing be processed.
			racer.transform.position = finish.transform.position;
			EngineHost.TriggerEnter(finish.GetComponent<Collider2D>(), racer.bodyColliders.GetComponent<Collider2D>());
			EngineHost.Step();
		}

		/// <summary>
		/// OK on the keyboard for one frame.
		/// </summary>
		public static void Ok()
		{
			// All input is released after one frame, so the next screen does not see Return still
			// held.
			EngineHost.Press(KeyCode.Return);
			EngineHost.Step();
			EngineHost.ReleaseAll();
		}
	}
}
