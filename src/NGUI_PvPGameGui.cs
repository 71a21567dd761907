/*
 * Drives the in-round PvP heads-up display. Init stores the manager, sets the player count and
 * picks the score icon for the mode. After that, Update polls the manager every frame for ranks,
 * scores and time, recolours the borders from each player's skin and reapplies the player count.
 * The NumPlayers setter lays out the player panels and rebuilds scoresByIndex, which caches the
 * last shown score per player so score text is rewritten only when it changes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Seltemex.JumpJetRex;

public class NGUI_PvPGameGui : GuiBehavior {
	/// <summary>
	/// Indexed by rank, so rank 0 shows "1st" with the suffix one size smaller through the
	/// rich-text size tag; UpdateScore skips ranks outside 0 to 3.
	/// </summary>
	string[] rankStrings = new string[]{"1<size=-1>st", "2<size=-1>nd", "3<size=-1>rd", "4<size=-1>th"};

	public UISprite player1Border;
	public TMPro.TextMeshPro player1Rank;
	public TMPro.TextMeshPro player1Score;
		
	public UISprite player2Border;
	public TMPro.TextMeshPro player2Rank;
	public TMPro.TextMeshPro player2Score;
		
	public UISprite player3Border;
	public TMPro.TextMeshPro player3Rank;
	public TMPro.TextMeshPro player3Score;
		
	public UISprite player4Border;
	public TMPro.TextMeshPro player4Rank;
	public TMPro.TextMeshPro player4Score;
		
	public GameObject gameClock;
	public TMPro.TextMeshPro gameClockText;
		
	public GameObject pointsTarget;
	public tk2dSprite pointsTargetIcon;
	public TMPro.TextMeshPro pointsTargetText;

	/// <summary>
	/// Starts at 0, so the first NumPlayers assignment with a positive count always runs the layout
	/// and builds scoresByIndex.
	/// </summary>
	int numPlayers;
	
	PvPGameManager pvpManager;
	string gameMode;
	
	public void Init(PvPGameManager manager, string mode) {
		pvpManager = manager;
		NumPlayers = AppManager.Players.NumPlayers;
		SetMode(mode);
	}
	
	public void ShowClock(bool value=true) {
		gameClock.SetActive(value);
	}
	
	/// <summary>
	/// Any value of zero or less hides the target panel, but the text is still written, so the
	/// default -1 leaves "-1" in the hidden label.
	/// </summary>
	public void ShowTargetPoints(int value = -1) {
		pointsTarget.SetActive(value > 0);
		pointsTargetText.text = value+"";
	}
	
	/// <summary>
	/// Only the first countdown found gets sound and the callback; since the callback is raised
	/// from the sound handler, it fires from that one countdown.
	/// </summary>
	public void StartCountdown(System.Action callback) {
		var renderers = GetComponentsInChildren<NGUI_PvPCountdown>();
		bool playAudio =  true;
		foreach(var c in renderers) {
			if(playAudio) {
				c.StartCountdown(true);
				c.countdownComplete = callback;
				playAudio = false;
			}
			else {
				c.StartCountdown(false);
			}
		}
	}
	
	/// <summary>
	/// Modes not listed here, such as "Race", leave the icons unchanged but are still stored in
	/// gameMode, which UpdateScore checks.
	/// </summary>
	void SetMode(string mode) {
		switch (mode)
		{
			case "Get The Cookie":
				SetIcon("Cookie");
				break;
			case "Death Match":
				SetIcon("DeathmatchKills");
				break;
			case "Territories":
			case "Paint The Blocks":
			case "King Of The Hill":
				SetIcon("TerritoryPoints");
				break;
			case "Space Ball":
				SetIcon("SpaceBallPoints");
				break;
		}
		gameMode = mode;
	}
	
	void SetIcon(string sprite) {
		if(sprite == null)
		{
			return;	
		}
		GetComponentInChildren<tk2dSprite>(true, player1Score.gameObject).SetSprite(sprite);
		GetComponentInChildren<tk2dSprite>(true, player2Score.gameObject).SetSprite(sprite);
		GetComponentInChildren<tk2dSprite>(true, player3Score.gameObject).SetSprite(sprite);
		GetComponentInChildren<tk2dSprite>(true, player4Score.gameObject).SetSprite(sprite);
		pointsTargetIcon.SetSprite(sprite);
	}
	
	/// <summary>
	/// The early return makes the per-frame assignment from Update cheap and keeps cached scores
	/// until the count really changes; with three or more players the anchors move to 0.5 to split
	/// the area, and panel 4 appears only at four.
	/// </summary>
	public int NumPlayers {
		set {
			if(value == numPlayers) return;
			numPlayers = value;
			
			if(numPlayers == 1)
			{
				player1Border.bottomAnchor.Set(0,0);
				player1Border.rightAnchor.Set(1,0);
				player2Border.gameObject.SetActive(false);
				player3Border.gameObject.SetActive(false);
				player4Border.gameObject.SetActive(false);
				ShowClock(false);
				ShowTargetPoints(-1);
			}
			
			if(numPlayers == 2)
			{
				player1Border.bottomAnchor.Set(0f,0);
				player2Border.bottomAnchor.Set(0f,0);
				player2Border.gameObject.SetActive(true);
				player3Border.gameObject.SetActive(false);
				player4Border.gameObject.SetActive(false);
			}
			else if (numPlayers >= 3) {
				player1Border.bottomAnchor.Set(0.5f,0);
				player2Border.leftAnchor.Set(0.5f,0);
				player2Border.bottomAnchor.Set(0.5f,0);
				player4Border.leftAnchor.Set(0.5f,0);
				player2Border.gameObject.SetActive(true);
				player3Border.gameObject.SetActive(true);
				player4Border.gameObject.SetActive(numPlayers >= 4);
			}
			
			// Each index starts at -1, so the first UpdateScore writes the score text unless the
			// score is itself -1.
			scoresByIndex = new Dictionary<int, int>();
			for(var i = 0; i < numPlayers; i++){
				scoresByIndex.Add(i, -1);	
			}
		}
	}
	
	Dictionary<int, int> scoresByIndex;

	/// <summary>
	/// Slot i of Players.instances colours panel i+1; null slots are skipped and keep their
	/// previous colour, and slots past 3 are ignored.
	/// </summary>
	void UpdateBorderColors() {
		for(var i = 0; i < AppManager.Players.instances.Count; i++)
		{
			var p = AppManager.Players.instances[i];
			if(p == null) continue;
			var c = (Color)p.model.skin.body.top.mid1.c32;
			switch (i)
			{
				case 0:
					player1Rank.color = c;
					player1Border.color = c;
					break;
				case 1:
					player2Rank.color = c;
					player2Border.color = c;
					break;
				case 2:
					player3Rank.color = c;
					player3Border.color = c;
					break;
				case 3:
					player4Rank.color = c;
					player4Border.color = c;
					break;
			}
		}
	}
	
	void Update() {
		UpdateScore(player1Rank, player1Score, 0);
		UpdateScore(player2Rank, player2Score, 1);
		UpdateScore(player3Rank, player3Score, 2);
		UpdateScore(player4Rank, player4Score, 3);
		
		UpdateBorderColors();
		
		NumPlayers = AppManager.Players.NumPlayers;
		
		if(gameClock.activeSelf && pvpManager.timeRemaining >= 0)
		{
			lastClockUpdate += Time.deltaTime;
			// Limits clock text updates to about four per second; Ceil shows 2.1 seconds remaining
			// as "3".
			if(lastClockUpdate > 0.25f)
			{
				gameClockText.text = Mathf.Ceil(pvpManager.timeRemaining)+"";
				lastClockUpdate = 0;	
			}
		}
	}
	
	float lastClockUpdate;
	
	void UpdateScore(TMPro.TextMeshPro rankText, TMPro.TextMeshPro scoreText, int index) {
		
		//Race Mode is handled separately
		if(gameMode == "Race")
		{
			rankText.gameObject.SetActive(false);
			scoreText.gameObject.SetActive(false);
		}
		
		//Update Rank
		int rank = pvpManager.GetRoundRank(index);
		// This return also skips the score update for that index.
		if(rank > rankStrings.Length-1 || rank < 0) return;
		
		if(rankStrings[rank] != rankText.text)
		{
			rankText.text = rankStrings[rank];	
		}
		
		//Update Score
		if(scoresByIndex.ContainsKey(index)) {
			var score = pvpManager.GetScore(index);
			if(score.value != scoresByIndex[index])
			{
				scoresByIndex[index] = score.value;
				scoreText.text = scoresByIndex[index]+"";
			}
		}
	}
}
