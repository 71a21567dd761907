/*
 * Shows a score, optionally as "score/max", on a child TextMeshPro label, tints the background,
 * and exposes the warp position.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using TMPro;

public class PvPWarpPlatform : GameBehavior {
    public tk2dSlicedSprite bgSprite;
    public Transform warpPos;

    TextMeshPro scoreLabel;

    int score = -1;

    void Awake() {
        scoreLabel = GetComponentInChildren<TextMeshPro>();
        this.ErrorIfNull(scoreLabel);

        scoreLabel.text = string.Empty;
    }

    public void SetScore(int score, Color bgColor, int maxScore = -1) {
        if(this.score != score) {
            this.score = score;

            // With score 3 and maxScore 10 the label reads "3/10"; a score above the maximum, or
            // no maximum, shows the score alone.
            if(maxScore != -1 && maxScore >= score) {
                scoreLabel.text = score + "/" + maxScore;
            } else {
                scoreLabel.text = score + string.Empty;
            }

            
        }

        bgSprite.color = bgColor;
    }

    public Vector3 WarpPos {
        get { return warpPos.position; }
    }
}
