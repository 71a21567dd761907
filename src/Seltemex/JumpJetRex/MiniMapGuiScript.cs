/*
 * Draws a circular minimap of the level. Start builds a bounding box from the spawn point, rings,
 * exit platform and active core. It then creates one marker per player and per ring and places the
 * exit and core markers. Each world position is divided by the box's half extents around its
 * center into a -1..1 square, clamped, bent onto the unit disc by MapToCircle, and scaled by the
 * background's half width. Update removes markers of collected rings, dims rings waiting to
 * respawn, and moves, rotates and tints the player markers.
 */
using UnityEngine;
using System.Collections.Generic;
using Seltemex.Libs;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex{
	public class MiniMapGuiScript : GameBehavior {
	
		public tk2dSprite bg;
		public tk2dSprite ringMarkerClone;
		public tk2dSprite rexMarkerClone;
		public tk2dSprite coreMarker;
		public tk2dTiledSprite finishMarker;
		
		private List<tk2dSprite> ringMarkers;
		private Dictionary<tk2dSprite, RingControlScript> ringsByMarker;
	
		public Dictionary<PlayerScript, tk2dSprite> rexMarkersByPlayer = new Dictionary<PlayerScript, tk2dSprite>();
	
		private float mapSize;
		private Vector3 startPos;

		private Vector3 center;
		private float halfWidth;
		private float halfHeight;
		private Bounds bounds;
	
		
		
		
		void Start() {
			ringMarkers = new List<tk2dSprite>();
			ringsByMarker = new Dictionary<tk2dSprite, RingControlScript>();
			rexMarkerClone.gameObject.SetActive(false);
			ringMarkerClone.gameObject.SetActive(false);
			
			startPos = GameManager.initialSpawnPos;
			
			// Sets the map radius to the background sprite's half width.
			mapSize = bg.GetBounds().extents.x * 1f;
			
			CheckBounds();
			CreateMarkers();
		}
		
		void CheckBounds () {
			// Starts as a zero-size box at the spawn point and grows to cover each point it
			// encapsulates.
			bounds = new Bounds(startPos, Vector3.zero);
			if (GameManager.rings.Count > 0){
				foreach(var ring in GameManager.rings){
					bounds.Encapsulate(ring.transform.position);
				}
			}
			//check finish platform
			if (AppManager.Camera.exitPlatform){
				bounds.Encapsulate(AppManager.Camera.exitPlatform.position);
			}
			
			if (AsteroidLevelManager.activeCore){
				bounds.Encapsulate(AsteroidLevelManager.activeCore.Pos);
				// Expand adds its amount to the size, so this widens the box by 5 on each side
				// horizontally. The Expand(2f) below adds 1 on each side on every axis, so both
				// half extents are at least 1.
				bounds.Expand(new Vector3(10, 0, 0));
			}
			bounds.Expand(2f);
			center = bounds.center;
			
			halfWidth = bounds.extents.x;
			halfHeight = bounds.extents.y;
		}
		
		void CreateMarkers () {
			//create markers for each player
			foreach(var player in AppManager.Players.instances){
				var newMarker = Instantiate<tk2dSprite>(rexMarkerClone);
				newMarker.name = "RexMarker-"+player.model.playerIndex;
				newMarker.transform.SetParent(rexMarkerClone.transform.parent);
				newMarker.gameObject.SetActive(true);
				
				// Dictionary.Add throws if the same player appears twice in the instances list.
				rexMarkersByPlayer.Add(player, newMarker);
			}
			
			//create markers for uncollected rings
			foreach(var ring in GameManager.rings){
				var newMarker = Instantiate<tk2dSprite>(ringMarkerClone);
				newMarker.name = "RingMarker-"+ringMarkers.Count;
				newMarker.transform.SetParent(ringMarkerClone.transform.parent);
				newMarker.gameObject.SetActive(true);
				ringsByMarker.Add(newMarker, ring);
				
				ringMarkers.Add(newMarker);
				
				// With center x = 0 and halfWidth = 20, a ring at x = 10 maps to 0.5.
				Vector2 squarePos = new Vector2((ring.Pos.x - center.x) / halfWidth, 
												(ring.Pos.y - center.y) / halfHeight);
				
				var circlePos = MapToCircle(squarePos);
				newMarker.transform.localPosition = ((Vector3)(circlePos * mapSize)).SnapXY(100);
			}
			
			//point to exit
			var exitTransform = AppManager.Camera.exitPlatform;
			if (exitTransform){
				Vector2 squarePos = new Vector2((exitTransform.position.x - center.x) / halfWidth, 
												(exitTransform.position.y - center.y) / halfHeight);
									
				finishMarker.transform.localPosition = ((Vector3)(MapToCircle(squarePos) * mapSize)).SnapXY(100);
			}
			else {
				finishMarker.gameObject.SetActive(false);
			}
			
			//point to core 
			var core = GameObject.FindObjectOfType<AsteroidCoreScript>();
			if (core){
				var corePos = core.transform.position;
				coreMarker.gameObject.SetActive(true);
				
				Vector2 squarePos = new Vector2((corePos.x - center.x) / halfWidth, 
												(corePos.y - center.y) / halfHeight);
				coreMarker.transform.localPosition = ((Vector3)(MapToCircle(squarePos) * mapSize)).SnapXY(100);
			}else {
				coreMarker.gameObject.SetActive(false);
			}
		}
		
		private Vector2 MapToCircle (Vector2 squarePos) {
			// Clamping pins points outside the box to its edge. The mapping then sends the corner
			// (1, 1) to about (0.707, 0.707) and (1, 0) to (1, 0), so every result stays inside
			// the unit disc.
			squarePos.x = Mathf.Clamp(squarePos.x, -1f, 1f);
			squarePos.y = Mathf.Clamp(squarePos.y, -1f, 1f);
		    // convert to circle
		    return new Vector2(squarePos.x * Mathf.Sqrt(1f - 0.5f * Mathf.Pow(squarePos.y, 2)),
		                        squarePos.y * Mathf.Sqrt(1f - 0.5f * Mathf.Pow(squarePos.x, 2)));
		}
		
	
		void Update(){
			//search for inactive rings, we'll want to remove them from the map.
			int numMarkers = ringMarkers.Count;
			// Walks backwards so RemoveAt does not shift entries that have not been visited yet.
			while(numMarkers-- > 0){
				var marker = ringMarkers[numMarkers];
				var ring = ringsByMarker[marker];
				
				if (ring.IsCollected){
					marker.gameObject.SetActive(false);
					ringMarkers.RemoveAt(numMarkers);
					ringsByMarker.Remove(marker);
				}
				else {
					// A ring waiting to respawn shows at alpha 0.2, and any other uncollected ring
					// shows at full alpha.
					var alpha = ring.IsWaitingForRespawn ? 0.2f : 1f;
					marker.color = new Color(1, 1, 1, alpha);
				}
			}
		
			//update rex markers
			foreach(var player in AppManager.Players.instances){
				// Players added after Start have no marker and are skipped.
				if (!rexMarkersByPlayer.ContainsKey(player)){
					continue;
				}
				
				var marker = rexMarkersByPlayer[player];
				
				bool isDashing = player.model.IsDashing;
				marker.transform.eulerAngles = new Vector3(0, 0, isDashing ? -90 : 0);
				
				Vector3 playerPos = player.Pos;
				Vector2 squarePos = new Vector2((playerPos.x - center.x) / halfWidth, 
												(playerPos.y - center.y) / halfHeight);
									
				
				var distance = 0f;
				// Adds up how far the player is outside the box on each axis. At (1.3, 0.5) the
				// distance is 0.3, so alpha is 1 - 0.6 = 0.4. Distances of 0.4 or more bottom out
				// at 0.2, and dead players get alpha 0.
				if (Mathf.Abs(squarePos.x) > 1){
					distance += Mathf.Abs(squarePos.x) - 1f;
				}
				if (Mathf.Abs(squarePos.y) > 1){
					distance += Mathf.Abs(squarePos.y) - 1f;
				}
				
				
				Color c = player.model.skin.body.top.mid2.c32;
				c.a = player.model.IsAlive ? Mathf.Max(0.2f, 1f-distance * 2f) : 0;
				marker.color = c;
				//check if player is outside our bounds, if they are, they need to be projected on a circle, closer to the center
				
				var circlePos = MapToCircle(squarePos);
				
				marker.transform.localPosition = ((Vector3)(circlePos * mapSize)).SnapXY(100);
			}
		}
	}
}
