using System;
using Seltemex.Sound;
using UnityEngine;
using Seltemex.JumpJetRex;

namespace Seltemex.JumpJetRex {
  public class RexputerScript : GameBehavior {
    public tk2dTextMesh timeText;
    public tk2dTextMesh starText;

    void Start() {
      var numStars = AppManager.CurrentSave.NumStarsCollected();
      // Pads to two digits, for example 7 becomes "07"; values of 100 or more keep all their
      // digits.
      starText.text = ((numStars < 10) ? "0" : string.Empty) + numStars;
    }

    void Update() {
      var totalTimeInGame = AppManager.CurrentSave.TotalTimeInGame;
      // Seconds become milliseconds, and the truncation to int drops fractions and limits the
      // value to about 24 days.
      var t = new TimeSpan(0, 0, 0, 0, (int)(totalTimeInGame * 1000));
      // Whole hours go in front, as a DateTime wraps at 24 hours; 25 hours shows as 25:00:00.
      timeText.text = ((int)t.TotalHours).ToString("00") + new DateTime(t.Ticks).ToString(":mm:ss");
    }
  }
}
