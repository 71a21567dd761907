/*
 * Runs one PvP or race round and keeps the match tally across rounds. StartGame sets the win
 * condition, builds a fresh round score per player and starts a coroutine that spawns everyone,
 * wires respawn on death and releases input when the GUI countdown ends. Update counts down any
 * clock and re-sorts scores into ranks each frame. AddPoints, the clock or an editor key call
 * EndGame, whose coroutine folds the round into the static match scores and shows the round-over,
 * game-over or race-results screen. The static selection fields are set by the lobbies and persist
 * across scenes until ResetMatch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using System.Linq;


public class PvPGameManager : GameBehavior
{
	
	/// <summary>
	/// Match points needed to take a non-race match; GetMatchWinner compares match scores against
	/// it.
	/// </summary>
	public const int roundsToWin = 5;

	public static PvPGameManager instance;

	internal string mode;
	internal bool isGameOver = false;
	internal NGUI_PvPGameGui gamegui;

	public List<PvPWarpPlatform> spawnPoints;

	public System.Action gameCompleted;
	public System.Action gameStarted;

	private List<CameraScript> cameras;
	private List<PlayerScript> players;
	private List<PvPScore> roundScores;
	/// <summary>
	/// Indexed by rank, each list holding the scores that share it; one list per player is enough
	/// because SortScores never raises the rank past the player count minus one.
	/// </summary>
	private List<List<PvPScore>> playerRanks;

	private bool isGameStarted = false;

	public int numDebugPlayers = 1;

	/// <summary>
	/// Seconds left in a timed round; -1 means no clock, which Update skips since it only counts
	/// down values of 0 or more.
	/// </summary>
	internal float timeRemaining = -1;
	/// <summary>
	/// Points that end the round; -1 turns off the check in AddPoints.
	/// </summary>
	internal int targetScore = -1;

	public static string selectedCup = PvPRaceTypes.EGG_CUP;
	public static string selectedMode = PvPGameModes.DEATHMATCH;
	public static string selectedMap = null;
	public static int currentRound = 0;

	/// <summary>
	/// A null selectedMap, as stored for a placeholder map or by the race lobby, yields a random
	/// real map of the selected mode on each read.
	/// </summary>
	public static string SelectedMap
	{
		get
		{
			if (selectedMap != null)
				return selectedMap;
			
			return PvPGameModes.GetRandomMap(selectedMode).sceneName;
		}
	}

	/// <summary>
	/// Picks the cup's race for the current round, e.g. round 1 of a four-race cup gives its second
	/// scene; once currentRound reaches the race count it falls back to FlowRider.
	/// </summary>
	public static string CurrentRace
	{
		get
		{
			var races = PvPRaceTypes.GetRaces(selectedCup);
			if (currentRound < races.Count)
			{
				return races[currentRound];
			}

			return LevelNames.FlowRider;

		}
	}


	/// <summary>
	/// Match tallies keyed by player source; being static they outlive each round's manager and are
	/// cleared only by ResetMatch.
	/// </summary>
	static Dictionary<PlayerSource, PvPScore> matchScores = new Dictionary<PlayerSource, PvPScore>();

	public static PvPScore GetMatchScore(int index)
	{
		return GetMatchScore(AppManager.Players.sources[index]);
	}

	public static PvPScore GetMatchScore(PlayerScript p)
	{
		return GetMatchScore(p.PlayerIndex);
	}

	public static PvPScore GetMatchScore(PlayerSource p)
	{
		
		// A zero score is created on first request, so lobby platforms can show a score before any
		// round has been played.
		if (!matchScores.ContainsKey(p))
		{
			matchScores.Add(p, new PvPScore()
				{
					instance = p.Instance
				});
		}
		return matchScores[p];
	}

	void Awake()
	{
		CoinManager.Init();
		instance = this;

	}

	public void StartGame(string mode, int roundDuration = -1, int targetScore = -1)
	{	
		currentRound++;
		AppManager.gameType = mode == "Race" ? GameType.Racing : GameType.PvP;
		AppManager.VerifyCurrentSave();

		// With fewer than two sources, numDebugPlayers bots are added as opponents.
		if (AppManager.Players.sources.Count < 2)
		{
			AppManager.Players.InstantiateBots(numDebugPlayers);
		}

		AppManager.Players.InstantiateAll();

		// The HUD leaves the game running: the countdown and warp-ins run on scaled time.
		gamegui = AppManager.Gui.ShowNGUI<NGUI_PvPGameGui>(false, false);
		gamegui.Init(this, mode);

		this.mode = mode;

		if (mode == "Race")
		{
			gamegui.ShowClock(false);
			gamegui.ShowTargetPoints(-1);
			this.targetScore = -1;
			timeRemaining = -1;
		}
		else
		{

			// A positive duration takes precedence over a target score; if neither is positive,
			// both fields keep their prior values (-1 on a fresh manager).
			if (roundDuration > 0)
			{
				gamegui.ShowClock(true);
				gamegui.ShowTargetPoints(-1);
				this.targetScore = -1;
				timeRemaining = roundDuration;
			}
			else if (targetScore > 0)
			{
				gamegui.ShowClock(false);
				gamegui.ShowTargetPoints(targetScore);
				this.targetScore = targetScore;
				timeRemaining = -1;
			}
		}

		
		// Round scores start at zero each round, one per live instance, while the match scores
		// below carry over.
		players = AppManager.Players.instances;
		roundScores = new List<PvPScore>();

		foreach (var player in players)
		{
			roundScores.Add(new PvPScore()
				{
					instance = player
				});
		}

		//Make sure each player has a score
		foreach (var source in AppManager.Players.sources)
		{
			// Departed players leave empty slots.
			if (!source)
				continue;
			if (!matchScores.ContainsKey(source))
			{
				matchScores.Add(source, new PvPScore());
			}
			// Re-pointed each round so GetMatchWinner returns the current instance.
			matchScores[source].instance = source.Instance;
		}

		playerRanks = new List<List<PvPScore>>();
		foreach (var player in players)
		{
			playerRanks.Add(new List<PvPScore>());
		}

		//Create Cameras
		CameraScript.CreateSplitScreenCameras();
		CameraScript.SizeSplitScreenCameras();

		// The coroutine runs only up to its first wait here, so spawning happens after gameStarted
		// has been dispatched.
		StartCoroutine(_StartGame());
		Dispatch(gameStarted);
	}

	IEnumerator _StartGame()
	{
		AppManager.ScreenFader.Alpha = 1;
		yield return new WaitForSeconds(0.5f);
		AppManager.ScreenFader.FadeFromBlack(0.5f);

		for (var i = 0; i < players.Count; i++)
		{
			SpawnPlayer(players[i]);
			// Each death respawns the player through SpawnPlayer once its death animation ends.
			players[i].actions.deathAnimCompleted += (p) =>
			{
				SpawnPlayer(p);
			};


			players[i].actions.warpInCompleted += (p) =>
			{
				// Players who finish warping in before the countdown ends are frozen; the
				// countdown callback re-enables all inputs.
				if (!isGameStarted)
				{
					p.DisableInputs = true;
				}
			};
		}
		
		yield return new WaitForSeconds(1);

		
		
		gamegui.StartCountdown(() =>
			{
				isGameStarted = true;
				isGameOver = false;
				AppManager.Players.DisableInputs = false;
				// The integer range excludes its upper bound, so with 6 tracks this picks index 2,
				// 3 or 4.
				var track = Random.Range(2, Sounds.musicTracks.Length - 1);
				Sounds.PlayMusic(Sounds.musicTracks[track], 1);
			});


	}

	public void SpawnPlayer(PlayerScript p)
	{
		p.model.enableRexocide = mode != "Race";
		p.model.health = 1;

		// A dead player leaves a corpse matching how it died before being warped back.
		if (!p.model.IsAlive)
		{
			p.api.DropCorpse(p.model.deadState.hitType);
		}

		// Racers are placed by the race manager: at the start, or back at their own checkpoint.
		if (mode != "Race" && spawnPoints.Count > p.PlayerIndex)
		{
			var warp = spawnPoints[p.PlayerIndex];

			p.api.WarpToPosition(warp.WarpPos, 0.3f);
			// The platform matched by player index shows that player's round score in their skin
			// colour.
			warp.SetScore(GetRoundScore(p).value, p.model.skin.MainColor);
		}
	}

	void Update()
	{
		// Editor-only shortcut: the End key gives the current leader 99 points and ends the round.
		if (Application.isEditor)
		{
			if (Input.GetKeyDown(KeyCode.End))
			{
				roundScores[0].value = 99;
				EndGame();
			}
		}
		if (isGameOver || !isGameStarted)
			return;
		
		if (isGameStarted && timeRemaining >= 0)
		{
			this.timeRemaining = Mathf.Max(0, this.timeRemaining - Time.deltaTime);
			// At zero the round ends only with a sole leader; with a tie such as 4, 4, 2 the timer
			// stays at 0 and the check repeats each frame until the tie breaks.
			if (timeRemaining == 0)
			{
				if (GetRoundWinner() != null)
				{
					EndGame();
				}
			}
		}

		
		// Ranks are rebuilt every frame so GetRoundWinner and readers of Scores see current
		// standings.
		SortScores();


		// Pausing freezes time, input and music; the pause screen's closed callback restores all
		// three and shows the HUD again.
		if (AppManager.MenuInputs.WasStartPressed && AppManager.Gui.ActiveGui is NGUI_PvPGameGui)
		{
			AppManager.Players.DisableInputs = true;
			Sounds.PauseMusic(true);
			AppManager.TimeScale = 0;
			AppManager.Gui.ShowNGUI<NGUI_Pause_PvP>().closed = ()=>{
				AppManager.Players.DisableInputs = false;
				Sounds.PauseMusic(false);
				AppManager.TimeScale = 1;
				AppManager.Gui.ShowNGUI<NGUI_PvPGameGui>(false, false);
			};
		}
		
		
	}

	public void SortScores()
	{
		//Sorted scores for time convenience
		roundScores.Sort((x, y) =>
		{
			return y.value.CompareTo(x.value);

		});

		//Calculate ranks
		int currentRank = 0;
		playerRanks.ForEach((list) => list.Clear());
		// Equal values share a rank and the next distinct value takes the next one: 7, 7, 3 gives
		// ranks 0, 0, 1, with playerRanks[0] holding two scores.
		for (int j = 0, jLen = roundScores.Count; j < jLen; j++)
		{
			playerRanks[currentRank].Add(roundScores[j]);
			roundScores[j].rank = currentRank;
			if (j < jLen - 1 && roundScores[j + 1].value != roundScores[j].value)
			{
				currentRank++;
			}
		}
	}

	public void EndGame()
	{
		

		// Sorted first so GetRoundWinner in the end coroutine sees the final ranks.
		SortScores();

		isGameStarted = false;
		isGameOver = true;
		Sounds.FadeMusicTo(0, 1);
		// isGameOver is set before the coroutine starts, so AddPoints and Update stop scoring
		// during the slow-motion exit.
		StartCoroutine(_EndGame());
		Dispatch(gameCompleted);
	}

	IEnumerator _EndGame()
	{
		AppManager.Players.Invincible(true);
		AppManager.TimeScale = 0.25f;
		yield return new WaitForSeconds(0.25f);
		AppManager.TimeScale = 1;
		AppManager.Players.WarpOut();
		yield return new WaitForSeconds(1);

		AppManager.ScreenFader.FadeTo(1, 0.8f, () =>
		{
			gamegui.gameObject.SetActive(false);

			// Races add each round score to the match score; other modes give one match point to
			// the round winner.
			if (mode == "Race")
			{
				foreach (var player in roundScores)
				{
					GetMatchScore(player.instance).value += GetRoundScore(player.instance).value;
					
				}
			}
			else
			{
			
				var roundWinner = GetRoundWinner();
				GetMatchScore(roundWinner).value++;
			}

			if (mode == "Race")
			{
				// Result screens leave time running: they wait on scaled time before taking keys.
				AppManager.Gui.ShowNGUI<NGUI_PvPRaceResults>(true, false);
			}
			else
			{
				// A player at roundsToWin match points ends the match and the tallies reset;
				// otherwise the round-over screen is shown.
				var matchWinner = GetMatchWinner();
				if (matchWinner != null)
				{
					var gameOverGui = AppManager.Gui.ShowNGUI<NGUI_PvPGameOver>(true, false);
					gameOverGui.ShowWinner(this);
					ResetMatch();
				}
				else
				{
					var roundOverGui = AppManager.Gui.ShowNGUI<NGUI_PvPRoundOver>(true, false);
					roundOverGui.ShowWinner(this);
				}
			}


			AppManager.ScreenFader.FadeFromBlack(0.5f);
		});
	}

	public static void ResetMatch()
	{
		currentRound = 0;
		matchScores = new Dictionary<PlayerSource, PvPScore>();
	}

	public List<PvPScore> Scores
	{
		get
		{
			return roundScores;
		}
	}

	/// <summary>
	/// Races rank match points high to low, then total time low to high, and return the top
	/// instance; other modes return the first entry at roundsToWin or more, or null.
	/// </summary>
	public PlayerScript GetMatchWinner()
	{
		if (mode == "Race")
		{
			var ranked = matchScores.Values
				.OrderByDescending(score => score.value)
				.ThenBy(score => score.totalTime)
				.Select(score => score.instance)
				.ToList();
			
			return ranked[0];
		}

		foreach (var entry in matchScores)
		{
			if (entry.Value.value >= roundsToWin)
			{
				return entry.Key.Instance;
			}
		}

		return null;   
	}

	public PlayerScript GetRoundWinner()
	{
		// Only a sole player at rank 0 wins; a tie for the lead returns null.
		if (playerRanks[0].Count == 1)
		{
			return playerRanks[0][0].instance;
		}

		return null;
	}

	public PvPScore GetScore(int index)
	{
		// Indexes the round's instance list; an index past the end gives null, which GetRoundRank
		// turns into -1.
		if (index < players.Count)
		{
			return GetRoundScore(players[index]);
		}

		return null;
	}

	public PvPScore GetRoundScore(PlayerScript playerScript)
	{
		// Linear search by instance; null when the player has no score this round.
		foreach (var score in roundScores)
		{
			if (score.instance == playerScript)
			{
				return score;
			}
		}
		return null;
	}

	public void AddPoints(PlayerScript player, int value)
	{
		if (isGameOver)
			return;
		
		var score = GetRoundScore(player);
		if (score != null)
		{
			score.value += value;
			// Reaching the target clamps to it and ends the round: with target 10, a score of 8
			// plus 3 is stored as 10.
			if (targetScore > 0 && score.value >= targetScore)
			{
				score.value = targetScore;
				EndGame();
			}
			UpdateWarpScore(player);
		}
	}



	private void UpdateWarpScore(PlayerScript player)
	{
		// Warp platforms are matched to players by index, as in SpawnPlayer.
		if (spawnPoints.Count > player.PlayerIndex)
		{
			var warp = spawnPoints[player.PlayerIndex];
			warp.SetScore(GetRoundScore(player).value, player.model.skin.MainColor);
		}
	}

	public void RemovePoints(PlayerScript player, int value)
	{
		var score = GetRoundScore(player);
		if (score != null)
		{
			// Floors at zero: removing 5 from 3 leaves 0.
			score.value = Mathf.Max(0, score.value - value);
			UpdateWarpScore(player);
		}
	}

	public int GetRoundRank(int index)
	{
		var score = GetScore(index);
		if (score != null)
		{
			return score.rank;
		}

		return -1;
	}

}
