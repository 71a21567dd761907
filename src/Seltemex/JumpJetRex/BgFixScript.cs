/*
 * In Awake, before any Start runs, snaps every transform in this hierarchy to a
 * 100-pixels-per-unit grid, then finds the background and decorator tile maps by object name,
 * stores them in GameTileMaps and activates them and their parents.
 */
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
  public class BgFixScript : GameBehavior
  {
    private int pixelsPerUnit = 100;

    private void Awake()
    {
      Transform[] allChildren = GetComponentsInChildren<Transform>();
			foreach (var item in allChildren)
			{
        item.position = item.position.SnapXY(pixelsPerUnit);
      }

      // Passing true also returns tile maps on inactive objects, so disabled maps are still found
      // and switched on.
      tk2dTileMap[] tileMaps = GetComponentsInChildren<tk2dTileMap>(true);
      foreach (var tileMap in tileMaps)
      {
        if(tileMap.gameObject.name == "Bg1Tilemap")
        {
          GameTileMaps.bg1 = tileMap;
          tileMap.gameObject.SetActive(true);
          tileMap.transform.parent.gameObject.SetActive(true);
        }
        if (tileMap.gameObject.name == "DecoratorTilemap")
        {
          GameTileMaps.decorators = tileMap;
          tileMap.transform.parent.gameObject.SetActive(true);
        }
      }

      if(GameTileMaps.decorators != null)
      {
        GameTileMaps.decorators.transform.parent.gameObject.SetActive(true);
      }
      if (GameTileMaps.bg1 != null)
      {
        GameTileMaps.bg1.transform.parent.gameObject.SetActive(true);
      }
    }
  }
}
