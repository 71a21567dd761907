/*
 * A target that adds points for hits and pays them out as coins once 2 seconds pass without a new
 * hit. When a payout beats the saved best score, the score is posted to a Steam leaderboard. Start
 * creates the leaderboard, then fetches the top score; each fetch then asks for the player's
 * friends-board rank after a 1 s wait. After the target flashes, further hits are ignored until
 * the flash ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using TMPro;
using UnityEngine;
using Seltemex;

namespace Seltemex.JumpJetRex {
	public class TargetMachineScript : GameBehavior {
		public TextMeshPro highScoreUserText;
		public TextMeshPro highScoreText;
		public TextMeshPro rankText;
		public TextMeshPro scoreText;
		public ColliderDispatcher targetCollider;
		SpriteFlasher flasher;

		public Action pointScored;

		string leaderboardName = "Target-Machine";
		int score;
		float comboEndTime;


		void Start () {
			flasher = GetComponentInChildren<SpriteFlasher>();
			targetCollider.triggerEnter += OnTargetTriggered;

			Highscores.CreateLeaderboard (leaderboardName, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric, (leaderboard) => {
				if (leaderboard != null) {
					FetchHighscore();
				}
			});
		}

		void Update() {
			// comboEndTime is pushed forward on every hit, so a payout happens only after a 2 s
			// gap.
			if (score > 0 && Time.time > comboEndTime) {

				GameStats prog = AppManager.CurrentSave.GameStats;
				if (prog.bestTargetMachineScore < score) {
					prog.bestTargetMachineScore = score;
					// PostScore reads score, so it must run before score is reset below.
					PostScore();
				}
				Sounds.Play (Sounds.Fx_BonusCoins, 1);
				AppManager.Gui.Floaty("+" + score, targetCollider.transform.position);
				GameManager.api.CollectCoin(score);
				score = 0;
				scoreText.text = "0";
			}
		}

		void FetchHighscore() {
			Highscores.GetScores (leaderboardName, Highscores.Type.Global, 0, 10, null, (results) => {
				if (results != null && results.Count >= 1) {
					// The stored leaderboard value is multiplied by 1000 for display.
					highScoreText.text = (results [0].score * 1000).ToString();
					highScoreUserText.text = results [0].displayName;
				}
				StartCoroutine (_FetchRank ());
			});
		}

		IEnumerator _FetchRank() {
			yield return new WaitForSeconds(1);
			// A friends query filtered to this player's SteamId; the first result's rank is shown.
			Highscores.GetScores (leaderboardName, Highscores.Type.Friends, 0, 10, new List<ulong> { SteamManager.SteamId }, (results) => {
				if (results != null && results.Count >= 1) {
					rankText.text = results [0].rank.ToString();
				}
			});
		}

		void PostScore() {
			Highscores.PostTime (leaderboardName, score, null, Highscores.UpdateMethod.keepBest, (result) => {
				if (result != null) {
					rankText.text = result.rank.ToString();
				}
				FetchHighscore();
			});
		}
	
		void OnTargetTriggered(Collider2D obj) {
			if (flasher.IsFlashing) return;

			if(obj.CompareTag(GameTags.KillJets) ) {
				JetshotScript jet = obj.GetComponentInChildren<JetshotScript> ();
				if (jet.IsExploding) return;
				if (jet.isProjectile == false) {
					ScorePoint (2);
				} else {
					Debug.LogError (jet.age);
					// A projectile scores (age × 10)³, truncated: an age of 0.5 gives 125 points.
					// The jet is exploded after it scores.
					int score = (int)Mathf.Pow (jet.age * 10, 3);
					ScorePoint (score);
				}

				jet.Explode (true, 1);
			} else if (obj.CompareTag (GameTags.HeadCollider)) {
				ScorePoint (20);
			}
			else if (obj.CompareTag (GameTags.FlipCollider)) {
				ScorePoint (5);
			}
		}

		void ScorePoint(int coinAmount) {
			score += coinAmount;
			scoreText.text = score + string.Empty;
			flasher.Flash (3);

			// Each hit extends the combo to 2 s from now. Every hit while the total is above 100
			// submits the achievement again.
			comboEndTime = Time.time + 2;
			if (score > 100) {
				Achievements.Submit (Achievements.Type.targetpractice);
			}
		}
	}
}
