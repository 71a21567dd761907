/*
 * On each enable, rebuilds one results row per finished racer from RaceModeManager, stacked
 * downward in finish order, and plays the clear jingle. OK is ignored for the first second after
 * enabling. After that, one press fades to black, shows the race standings screen and fades back
 * in.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using System.Collections.Generic;
using System.Collections;

public class NGUI_PvPRaceResults : GuiBehavior {

	RaceModeManager raceManager;
	PvPGameManager pvpManager;
	bool enableKeyListeners;
	public NGUI_PvPRaceResults_Renderer rendererPrefab;

	List<NGUI_PvPRaceResults_Renderer> renderers = new List<NGUI_PvPRaceResults_Renderer>();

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
		foreach(var p in raceManager.finishedPlayers)
		{
			// The prefab is deactivated in Start; clones are created active.
			var r = Clone(rendererPrefab, true, null);
			renderers.Add(r);
			r.SetPlayer(p, raceManager.GetTime(p));
			// The first row keeps the prefab's position, and each later row sits 0.17 lower, so
			// the third row is 0.34 down.
			r.Pos2d -= offset * (renderers.Count-1);
		}
		
		StartCoroutine(_EnableKeys());
		Sounds.PlayMusic(Sounds.Music_StageClearJingle);
	}
	
	IEnumerator _EnableKeys() {
		enableKeyListeners = false;
		yield return new WaitForSeconds(1);
		enableKeyListeners = true;
	}
	
	void Update() {
		if(AppManager.MenuInputs.WasOkPressed) {
			ShowStandings();
		}
	}
	
	public void ShowStandings() {
		if(!enableKeyListeners)
		{
			return;
		}
		
		enableKeyListeners = false;
		
		AppManager.ScreenFader.FadeToBlack(0.5f, ()=>{
			// Left unpaused: the standings wait on scaled time before taking keys.
			AppManager.Gui.ShowNGUI<NGUI_PvPRaceStandings>(true, false);
			AppManager.ScreenFader.FadeFromBlack(1);
		});
	}
}
