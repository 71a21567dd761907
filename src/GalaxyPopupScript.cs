/*
 * Popup that shows a selected galaxy planet's level details and fades all its sprites and texts
 * together. Show fills in the name, best time, rank, stars, treasure and completion state from the
 * current save. It also requests the player's own highscore, which arrives later. Update eases
 * Alpha toward targetAlpha and sets IsActive false once it has faded to zero. The Go and
 * highscores buttons act only while the galaxy GUI is the active GUI.
 */
using UnityEngine;
using System;
using Seltemex.Libs;
using Seltemex.JumpJetRex;
using TMPro;

public class GalaxyPopupScript : GameBehavior {

    public TextMeshPro levelName;
	public TextMeshPro rankText;
	public TextMeshPro timeText;
	public TextMeshPro treasureText;
	
	public Transform completedBg;

	float targetAlpha;
	Color yellow, purple;

	public SimpleTouchControl goButton;
	public SimpleTouchControl highscoresButton;
	public StarGuiScript starScript;

	GalaxyPlanetScript activePlanet;
	
	/// <summary>
	/// Keeps the inspector colors, so Show can restore purple for unlocked planets and use this
	/// yellow for mastered ones.
	/// </summary>
	void Awake() {
		yellow = treasureText.color;
		purple = levelName.color;
	}
	
	// Use this for initialization
	void Start () {
		ErrorIfNull(goButton);
		ErrorIfNull(goButton);
		ErrorIfNull(completedBg);

		goButton.TouchEnded = OnGoClicked;
		// If the highscore service is not initialized, the button is hidden and set to null, so
		// Show's later checks skip it.
		if (highscoresButton) {
			if (!Highscores.IsInitialized) {
				highscoresButton.gameObject.SetActive(false);
				highscoresButton = null;
			}
			else {
				highscoresButton.TouchEnded = OnHighscoreClicked;
			}
		}
		Alpha = targetAlpha = 1;
	}

	float alpha;

	public float Alpha {
		get {
			return alpha;
		}
		set {
			alpha = value;
			// Child sprites and texts are gathered once, inactive ones included, and then reused,
			// so children added later are not faded.
			if(sprites == null) sprites = GetComponentsInChildren<tk2dBaseSprite>(true);
			foreach(var sprite in sprites) {
				sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
			}
			
			if(texts == null) texts = GetComponentsInChildren<TextMeshPro>(true);
			foreach(var text in texts) {
				text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
			}
		}
	}

	tk2dBaseSprite[] sprites;
	TextMeshPro[] texts;

	// Update is called once per frame
	void Update () {
		// Moves 4 alpha units per second, so a full fade between 0 and 1 takes about a quarter of
		// a second.
		if(targetAlpha != Alpha) {
			if(targetAlpha < Alpha) {
				Alpha -= Time.deltaTime * 4;
			}
			else if(targetAlpha > Alpha) {
				Alpha += Time.deltaTime * 4;
			}
		}
		if(targetAlpha == 0 && Alpha <= 0) {
			IsActive = false;
		}
	}

	void OnHighscoreClicked() {
		if (AppManager.Gui.ActiveGui is GalaxyGuiScript) {
			GalaxyManager.instance.ShowHighscores(activePlanet.LevelData);
		}
	}
	
	void OnGoClicked() {
		if(AppManager.Gui.ActiveGui is GalaxyGuiScript) {
            GalaxyManager.instance.LoadLevel(activePlanet);
        }
	}

	public void Hide(bool instant = false) {
		IsActive = false;
	}

    internal void Show(GalaxyPlanetScript planet) {
		activePlanet = planet;
		IsActive = true;
		this.Pos = planet.Pos;
		IsActive = true;

		LevelData level = planet.LevelData;
		GameSaveApi api = AppManager.CurrentSave;
		levelName.text = planet.levelName;
		LevelProgress progress = api.GetLevelProgress(level);
		goButton.gameObject.SetActive(!planet.IsLocked);
		if (highscoresButton)  highscoresButton.gameObject.SetActive(goButton.gameObject.activeSelf);

		levelName.color = planet.IsLocked ? Color.grey : purple;

		if (timeText) {
			float time = progress.bestTime;
			// A best time of 0 is shown as a placeholder.
			if(time == 0) timeText.text = "--:--";
			else {
				// Seconds become milliseconds and are formatted through DateTime. For example,
				// 83.456 s gives 83456 ms and "01:23.45". Only minutes and seconds are shown.
				System.TimeSpan t = new System.TimeSpan(0, 0, 0, 0, (int)(time * 1000));
				timeText.text = new DateTime(t.Ticks).ToString("mm:ss.ff");
			}
		}
		if (rankText) {
			float rank = progress.GlobalRank;
            if (rank == 0)
            {
                rankText.text = "--";
            }
            else
            {
                rankText.text = rank + "";
            }
			// The stored rank shows at once. The callback overwrites the label only if this planet
			// is still the one shown, and stores any returned rank in the save.
			Highscores.GetOwnScore(level.name, delegate(HighscoreEntry entry) {
				if (entry == null) return;
                if (activePlanet == planet) rankText.text = entry.rank + "";
                AppManager.CurrentSave.SetLevelRank(entry.rank, level);
            });
		}

		bool starsCollected = true;
		if (starScript) {
			starScript.LevelData = level;
			starsCollected = starScript.AllCollected;
		}

		bool treasureCollected = true;
		// Treasure text has three states: grey when the level has none, white when some are
		// missing, and yellow when all are collected.
		if (activePlanet.LevelData.numTreasures == 0) {
			treasureText.text = Language.Get("NO TREASURE DETECTED", treasureText);
			treasureText.color = Color.grey;
		}
		else {
			var coll = api.NumTreasuresCollected(level.SceneName);
			if (level.numTreasures > coll) {
				treasureText.text = Language.Get("TREASURE DETECTED", treasureText);
				treasureText.color = Color.white;
				treasureCollected = false;
			}
			else {
				treasureText.text = Language.Get("ALL TREASURE", treasureText);
				treasureText.color = Color.yellow;
			}
		}

		bool coinsCollected = api.IsAllCoinsCollected(level);
        completedBg.gameObject.SetActive(coinsCollected);

        // Mastery is checked last, so it overrides the name color and treasure text set above.
        if (api.IsLevelMastered(level)) {
			levelName.color = yellow;
			treasureText.color = Color.yellow;
            treasureText.text = Language.Get("ALL COMPLETE", treasureText);
        }
    }
}
