/*
 * Shows the between-rounds screen. ShowWinner rebuilds one score row per connected player source,
 * marking every player tied at the highest match score as first, and shows the round winner's
 * skin, name and the round number. Input is blocked for a second after ShowWinner. After that,
 * Back returns to the PvP lobby, OK reloads the selected map for the next round, and the
 * leaderboard button resets the match and goes to the main menu. Each choice fades to black before
 * loading, and LoadLevel accepts only the first choice.
 */
using UnityEngine;
using TMPro;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using System.Collections.Generic;
using System.Collections;

public class NGUI_PvPRoundOver : GuiBehavior {
	
	public PlayerScript winningRex;
	public TextMeshPro winningName;
	public TextMeshPro roundText;
	public NGUI_PvPRoundOver_ScoreRenderer scoreRendererTemplate;
	List<NGUI_PvPRoundOver_ScoreRenderer> renderers = new List<NGUI_PvPRoundOver_ScoreRenderer>();
	bool enableKeyListeners;
	
	public void Start() {
		scoreRendererTemplate.gameObject.SetActive(false);
	}
	
	public void OnContinuePressed() {
		LoadLevel(PvPGameManager.SelectedMap);
	}
	
	public void OnBackPressed() {
		LoadLevel(LevelNames.PvPLobby);
	}
	
	public void OnQuitPressed() {
		// Quitting ends the match, as the game-over screen and the pause menu do.
		if(enableKeyListeners)
		{
			PvPGameManager.ResetMatch();
		}
		LoadLevel(LevelNames.MainMenu);
	}
	
	void LoadLevel(string levelName)
	{
		if(!enableKeyListeners)
		{
			return;	
		}
		
		enableKeyListeners = false;
		AppManager.ScreenFader.FadeToBlack(0.5f, ()=>{
			AppManager.LoadLevel(levelName);
		});
	}
	
	void Update()
	{
		// Checked in this order, so Back wins when several inputs arrive in the same frame.
		if(AppManager.MenuInputs.WasBackPressed)
		{
			OnBackPressed();
		}
		else if(AppManager.MenuInputs.WasOkPressed)
		{
			OnContinuePressed();
		}
		else if(AppManager.MenuInputs.WasLeaderboardPressed)
		{
			OnQuitPressed();
		}
	}
	
	public void ShowWinner(PvPGameManager manager) {
		Sounds.Play(Sounds.Music_StageClearJingle);
		
		//Clear the old renderers
		foreach(var r in renderers) {
			Destroy(r.gameObject);	
		}
		renderers.Clear();
		
		//Get Score
		int highestScore = 0;
		foreach(var source in AppManager.Players.sources)
		{
			// Departed players leave empty slots.
			if(!source) continue;
			highestScore = Mathf.Max(highestScore, PvPGameManager.GetMatchScore(source.Instance).value);
		}
		
		//create the new renderers
		var offset = 0.17f;
		for(var i =0; i < AppManager.Players.sources.Count; i++)
		{
			var p = AppManager.Players.sources[i];
			if(!p) continue;
			var r = Clone(scoreRendererTemplate, true, null);
			// The offset uses the slot index, so an empty slot leaves a gap; slot 2 sits 0.34
			// below the template.
			r.Pos+= new Vector3(0, -offset*i, 0);
			r.SetPlayer(p, PvPGameManager.GetMatchScore(p).value == highestScore);
			renderers.Add(r);
		}
		
		//Show winning rex
		var winner = manager.GetRoundWinner();
		winningRex.api.SetSkin(winner.model.skin);
		winningRex.SetLayer(GamePhysicsLayers.UI);
		winningRex.api.PlayAnimation(RexAnims.Idle, false);	
		winningName.text = "Player "+(winner.PlayerIndex+1);
		winningName.color = winner.model.skin.MainColor;
		
		// Shows the shared round counter as it stands when this screen opens.
		roundText.text = "Round " + PvPGameManager.currentRound;
		
		StartCoroutine(_EnableKeys());
	}
	
	IEnumerator _EnableKeys()
	{
		enableKeyListeners = false;
		yield return new WaitForSeconds(1f);
		enableKeyListeners = true;
	}
}
