/*
 * Runs the end-of-match podium scene. ShowWinner starts a coroutine that warps in the match winner
 * on the first-place rex, puts the other players' skins on the remaining rexes and stages the
 * spotlight, music, logo and particles before the losers burn. Input has effect only after the
 * winner's warp-in completes and sets enableKeyListeners. OK then leads to the PvP lobby and the
 * leaderboard button to the main menu. Leaving resets the match, fades the music, warps the winner
 * out and loads the level after a fade to black.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class NGUI_PvPGameOver : GuiBehavior {
	public GameObject quitButton;
	public GameObject modeSelectButton;
	public PlayerScript rex1st, rex2nd, rex3rd, rex4th;
	
	public Transform spotlight;
	public Transform winnerLogo;
	public Transform particles;
	
	bool enableKeyListeners;
	
	void Start() {
	}

	internal void ShowWinner(PvPGameManager pvpManager)
	{
		StartCoroutine(_ShowRexies(pvpManager));
	}
	
	void Update()
	{
		if(AppManager.MenuInputs.WasOkPressed)
		{
			OnModeSelectPressed();
		}
		else if(AppManager.MenuInputs.WasLeaderboardPressed)
		{
			OnQuitPressed();
		}
	}

	public void OnModeSelectPressed() {
		LoadLevel(LevelNames.PvPLobby);
	}
	
	public void OnQuitPressed() {
		LoadLevel(LevelNames.MainMenu);
	}
	
	void LoadLevel(string levelName)
	{
		if(!enableKeyListeners)
		{
			return;	
		}
		
		// Cleared first so presses in later frames do nothing while the warp-out and fade run.
		enableKeyListeners = false;
		PvPGameManager.ResetMatch();
		Sounds.FadeMusicTo(0f, 1f);
		
		rex1st.api.WarpOut(null);
		// The level load waits for the winner's warp-out completion event, then a half-second fade
		// to black.
		rex1st.actions.warpOutCompleted += (p)=>
		{
			AppManager.ScreenFader.FadeToBlack(0.5f, ()=>
			{
				AppManager.LoadLevel(levelName);
			});
		};
	}
	
	IEnumerator _ShowRexies(PvPGameManager pvpManager) {
		spotlight.gameObject.SetActive(false);
		winnerLogo.gameObject.SetActive(false);
		particles.gameObject.SetActive(false);
		quitButton.gameObject.SetActive(false);
		modeSelectButton.gameObject.SetActive(false);
		
		rex1st.gameObject.SetActive(false);
		rex2nd.gameObject.SetActive(false);
		rex3rd.gameObject.SetActive(false);
		rex4th.gameObject.SetActive(false);
		
		// Losing players take these rexes in Players.instances order, not by score.
		List<PlayerScript> guiRexes = new List<PlayerScript>{rex2nd, rex3rd, rex4th};
		int rIndex = 0;
		
		foreach(var p in AppManager.Players.instances)
		{
			PlayerScript guiRex;
			
			//Play rex entrance
			if(p == pvpManager.GetMatchWinner())
			{
				guiRex = rex1st;
				guiRex.gameObject.SetActive(true);
				guiRex.api.WarpToPosition(guiRex.Pos, 1);
				// Assigned with = rather than +=, so it replaces any earlier warp-in handler; this
				// handler is the only place that enables input.
				guiRex.actions.warpInCompleted = (p2)=>{
					rex1st.model.ChangeState(PlayerStateType.Chillin);
					rex1st.api.PlayAnimation(RexAnims.Victory, false);
					quitButton.gameObject.SetActive(true);
					modeSelectButton.gameObject.SetActive(true);
					enableKeyListeners = true;
				};
			}
			else {
				guiRex = guiRexes[rIndex];
				rIndex++;
				guiRex.gameObject.SetActive(true);
				guiRex.api.PlayAnimation(RexAnims.Idle, false);
			}
			
			//Skin
			guiRex.api.SetSkin(p.model.skin);
			guiRex.SetLayer(GamePhysicsLayers.UI);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		spotlight.gameObject.SetActive(true);
		
		Sounds.PlayMusic(Sounds.Music_EndingRad, 1f, false);
		
		yield return new WaitForSeconds(1f);

		winnerLogo.gameObject.SetActive(true);
		
		var endPos = winnerLogo.transform.position;
		// The logo starts one unit below its placed position and tweens back up over half a
		// second.
		winnerLogo.transform.position = endPos - new Vector3(0, 1, 0);
		winnerLogo.transform.DOMoveY(endPos.y, 0.5f);
		
		yield return new WaitForSeconds(1);
		particles.gameObject.SetActive(true);
		Sounds.Play(Sounds.Fx_FireBooster, 0.5f, 0, 1);

		for(int i = guiRexes.Count;i-->0;) {
			guiRexes[i].api.PlayAnimation(RexAnims.Burn, false);
		}
		
		yield return new WaitForSeconds(2);
		
		for(int i = guiRexes.Count;i-->0;) {
			guiRexes[i].api.PlayAnimation(RexAnims.PileBurnt, false);
		}
		

		Sounds.Play(Sounds.Fx_DeathBurn, 1, 0, 1);
		yield return new WaitForSeconds(0.25f);
		
	}
}
