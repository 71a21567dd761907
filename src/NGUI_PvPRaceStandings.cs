/*
 * Shows the running match standings after a race. On enable it replaces any old rows with one per
 * finished racer, in finish order, each counting up from the earlier match total by this round's
 * points. When the first row's tween ends, a chime plays, the leader's row gets the first-place
 * icon and OK is accepted. OK then fades out and shows the game-over screen after round 4, or
 * loads the next race otherwise.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using System.Collections.Generic;
using System.Collections;

public class NGUI_PvPRaceStandings : GuiBehavior {

	RaceModeManager raceManager;
	PvPGameManager pvpManager;
	bool enableKeyListeners;
	public NGUI_PvPRaceStandings_Renderer rendererPrefab;

	List<NGUI_PvPRaceStandings_Renderer> renderers = new List<NGUI_PvPRaceStandings_Renderer>();

	void Start() {
		rendererPrefab.gameObject.SetActive(false);
	}

	void OnEnable() {
		raceManager = FindObjectOfType<RaceModeManager>();
		pvpManager = FindObjectOfType<PvPGameManager>();

		//Clear the old renderers
		foreach(var r in renderers) {
			Destroy(r.gameObject);	
		}
		renderers.Clear();
		
		//create the new renderers
		Vector2 offset = new Vector2(0, 0.17f);
		var currentPos = 1;
		for(var i =0; i < raceManager.finishedPlayers.Count; i++)
		{
			var p = raceManager.finishedPlayers[i];
			var r = Clone(rendererPrefab, true, null);
			renderers.Add(r);
			r.Pos2d -= offset * (renderers.Count-1);
			
			var matchScore = PvPGameManager.GetMatchScore(p);
			var newRoundScore = pvpManager.GetRoundScore(p);
			
			// Start points are the match total minus this round's points, so a match score of 7
			// with 3 new points counts from 4 up to 7. currentPos stays 1, which gives every row a
			// one-second tween delay.
			r.SetData(p, matchScore.value - newRoundScore.value, newRoundScore.value, matchScore.totalTime, currentPos);
			
			//Special logic for the first renderer
			if(i == 0)
			{
				Sounds.Play(Sounds.Fx_BossHealthRefill,1,currentPos, 1);
				// Only the first row's completion is awaited, and input stays off until then.
				r.tweenComplete += ()=>{
					StartCoroutine(_OnTweensComplete());
				};
			}
		}
		enableKeyListeners = false;
	}
	
	IEnumerator _OnTweensComplete() {
		yield return new WaitForSeconds(0.2f);
		Sounds.Play(Sounds.Fx_StartChime);
		
		var currentWinner = pvpManager.GetMatchWinner();
		foreach(var r in renderers)
		{
			// Only the first row whose player matches the match winner gets the icon; if the
			// winner has no row, none is marked.
			if(currentWinner == r.player)
			{
				r.IsFirstPlace(true);
				break;
			}
		}
		
		enableKeyListeners = true;
	}
	
	void Update() {
		if(AppManager.MenuInputs.WasOkPressed) {
			NextRound();
		}
	}
	
	public void NextRound() {
		if(!enableKeyListeners)
		{
			return;
		}
		
		enableKeyListeners = false;
		
		AppManager.ScreenFader.FadeToBlack(0.5f, ()=>{
			if(PvPGameManager.currentRound == 4)
			{
				var gameOver = AppManager.Gui.ShowNGUI<NGUI_PvPGameOver>(true, false);
				gameOver.ShowWinner(pvpManager);
				AppManager.ScreenFader.FadeFromBlack(0.5f);	
			}
			else {
				AppManager.LoadLevel(LevelNames.PvPRaceLoader);
			}
		});
	}
}
