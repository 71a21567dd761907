/*
 * Keeps a left:right goal tally for two space nets. Each goal adds one to that side, submits the
 * threepointer achievement, pays 100 coins with a floating label at the ball, plays a sound and
 * refreshes the text, e.g. 2:1.
 */
using Seltemex.JumpJetRex;
using UnityEngine;

namespace Seltemex.JumpJetRex {
  public class ScoreBoardScript : GameBehavior {
    public SpaceNetScript leftNet;
    public SpaceNetScript rightNet;

    private int leftScore;
    private int rightScore;

    private TMPro.TextMeshPro text;

    void Start() {
      text = GetComponentInChildren<TMPro.TextMeshPro>();

      leftNet.pointScored += OnLeftScore;
      rightNet.pointScored += OnRightScore;

      UpdateText();
    }

    void OnRightScore(SpaceBallScript ball) {
      rightScore++;
      ScorePoint(ball.Pos);
    }

    void OnLeftScore(SpaceBallScript ball) {
      leftScore++;
      ScorePoint(ball.Pos);
    }

    void ScorePoint(Vector3 pos) {
      Achievements.Submit(Achievements.Type.threepointer);
      GameManager.api.CollectCoin(100);
      AppManager.Gui.Floaty("+100", pos);
      Sounds.Play(Sounds.Fx_BonusCoins);
      UpdateText();
    }

    void UpdateText() {
      text.text = leftScore + ":" + rightScore;
    }
  }
}
