/*
 * Each frame while the child star door is closed, checks the current save for the level's normal,
 * time-trial and no-deaths stars and opens the door once all three are collected.
 */
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
  public class AllStarsDoorScript : GameBehavior
  {
    StarDoorScript door;

    private void Start()
    {
      door = GetComponentInChildren<StarDoorScript>();
    }

    private void Update()
    {
      if(door.IsClosed && AppManager.CurrentSave.IsStarCollected(GameManager.LevelData, StarType.noDeaths) && AppManager.CurrentSave.IsStarCollected(GameManager.LevelData, StarType.timeTrial) && AppManager.CurrentSave.IsStarCollected(GameManager.LevelData, StarType.normal))
      {
        door.Open();
      }
    }
  }
}
