/*
 * Reads global progress once at Start and dims each trophy to 20% opacity unless its mode has been
 * completed.
 */
using Seltemex.JumpJetRex;
using UnityEngine;

public class TrophyShelfScript : MonoBehaviour
{
    public tk2dSprite adventure;
    public tk2dSprite rage;
    public tk2dSprite speed;

    void Start()
    {
        GlobalGameProgress prog = AppManager.SaveData.GlobalProgress;
        Show(adventure, prog.hasCompletedAdventure);
        Show(rage, prog.hasCompletedRageQuitRex);
        Show(speed, prog.hasCompletedSpeedRun);
    }

    void Show(tk2dSprite image, bool value)
    {
        image.color = new Color(1, 1, 1, value ? 1 : 0.2f);
    }
}
