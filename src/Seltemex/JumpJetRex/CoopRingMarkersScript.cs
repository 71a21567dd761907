/*
 * Coop-only ring progress markers: outside coop the object deactivates itself. Start shows the
 * marker set for the current player count, and each frame the parent RingControlScript's
 * numTimesTriggered is pushed through the NumTimesTriggered setter, which lights the first that
 * many markers, spawning a sparkle at each one that turns on, and switches the rest off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
  public class CoopRingMarkersScript : GameBehavior
  {
    public List<tk2dSprite> p2Markers;
    public List<tk2dSprite> p3Markers;
    public List<tk2dSprite> p4Markers;
    List<tk2dSprite> activeMarkers;
    public tk2dSpriteAnimator sparklesPrefab;
    RingControlScript ringScript;
    int numTimesTriggered = -1;

    private void Start()
    {
      if (!GameManager.IsCoop)
      {
        gameObject.SetActive(false);
      }

      ringScript = GetComponentInParent<RingControlScript>();
      ErrorIfNull(ringScript);

      p2Markers[0].transform.parent.gameObject.SetActive(false);
      p3Markers[0].transform.parent.gameObject.SetActive(false);
      p4Markers[0].transform.parent.gameObject.SetActive(false);

      // Four-player markers are the default for any count other than 2 or 3.
      activeMarkers = p4Markers;
      if(AppManager.Players.NumPlayers == 2)
      {
        activeMarkers = p2Markers;
      }
      if (AppManager.Players.NumPlayers == 3)
      {
        activeMarkers = p3Markers;
      }

      activeMarkers[0].transform.parent.gameObject.SetActive(true);
    }

    private void Update()
    {
      NumTimesTriggered = ringScript.numTimesTriggered;
    }

    public int NumTimesTriggered
    {
      set
      {
        if (value == numTimesTriggered) return;

        for (int i = 0; i < activeMarkers.Count; i++)
        {
          // Example: value 2 with four markers lights markers 0 and 1 and turns 2 and 3 off.
          if (i < value)
          {
            // Only an off-to-on change spawns a sparkle, so lit markers don't spawn one every
            // frame.
            if(activeMarkers[i].CurrentSprite.name == "RingCoopMarkerOff")
            {
              activeMarkers[i].SetSprite("RingCoopMarkerOn");
              var sparkle = Instantiate(sparklesPrefab, activeMarkers[i].transform.position, Quaternion.identity);
              sparkle.gameObject.SetActive(true);
            }
            
          }
          else
          {
            activeMarkers[i].SetSprite("RingCoopMarkerOff");
          }
        }
      }
    }
  }
}
