/*
 * Reports a goal when a SpaceBall-tagged collider leaves the score trigger below the net's Pos,
 * passing the ball to pointScored.
 */
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex {
public class SpaceNetScript : GameBehavior {

    public ColliderDispatcher scoreCollider;

    public System.Action<SpaceBallScript> pointScored;


    void Start() {
      scoreCollider.triggerExit += OnScoreTriggerExit;
    }

    void OnScoreTriggerExit(Collider2D obj) {
      if (obj.CompareTag(GameTags.SpaceBall)) {
        var ball = obj.GetComponentInParent<SpaceBallScript>();
        // A ball leaving upward, or level with Pos, does not count.
        if (obj.transform.position.y < Pos.y) {
          Dispatch(pointScored, ball);
        }
      }
    }
  }
}
