/*
 * Runs once at scene start. It carries the tutorial's P-switch over to the current level, hides
 * the star sign's animation until the tutorial is done, and resumes the saved jukebox track.
 */
using Seltemex.JumpJetRex;
using UnityEngine;
using UnityEngine.UI;

public class RexRoomManager : GameBehavior
{
    public Transform starSign;

    void Start()
    {
        if (AppManager.CurrentSave.IsPSwitchActivated(LevelNames.Tutorial))
        {
            AppManager.CurrentSave.ActivatePSwitch(GameManager.LevelData);
        }

        if(!AppManager.CurrentSave.HasCompletedTutorial && starSign != null)
            starSign.GetComponentInChildren<ObjectAnimator>().gameObject.SetActive(false);

        // A track index of zero or less leaves the current music playing.
        if(AppManager.CurrentSave.JukeboxTrack > 0)
        {
            Sounds.PlayMusic(Sounds.musicTracks[AppManager.CurrentSave.JukeboxTrack]);
        }
    }

  

    void StartGame(GameDifficulty gameDifficulty)
    {
        AppManager.CurrentSave.Difficulty = gameDifficulty;
        AppManager.Save();
        AppManager.LoadLevel(LevelNames.RexsRoom);
    }

}
