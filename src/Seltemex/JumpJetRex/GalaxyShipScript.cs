using UnityEngine;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The player's ship on the galaxy map. It flies to the dock point it is sent to; docked at a
	/// planet's dock point, that planet becomes the current planet of the galaxy GUI and of
	/// GalaxyManager, and leaving clears it.
	/// </summary>
	public class GalaxyShipScript : GameBehavior
	{
		/// <summary>
		/// Flight speed in units per second.
		/// </summary>
		const float speed = 3f;

		/// <summary>
		/// How close a dock point must be to the ship's stop for the ship to dock there.
		/// </summary>
		const float dockDistance = 0.05f;

		Vector2 targetPos;
		bool isMoving;

		/// <summary>
		/// Places the ship at once; it docks on its next update, once the scene has started.
		/// </summary>
		public void SetCurrentPosition(Vector2 pos)
		{
			Pos = new Vector3(pos.x, pos.y, Pos.z);
			targetPos = pos;
			isMoving = true;
		}

		public void SetTargetPos(Vector2 pos)
		{
			targetPos = pos;
			if (Vector2.Distance(Pos, pos) > dockDistance) {
				SetCurrentPlanet(null);
			}
			isMoving = true;
		}

		void Update()
		{
			if (!isMoving) return;

			Vector2 next = Vector2.MoveTowards(Pos, targetPos, speed * Time.deltaTime);
			Pos = new Vector3(next.x, next.y, Pos.z);
			if (next == targetPos) {
				isMoving = false;
				SetCurrentPlanet(FindPlanetAt(targetPos));
			}
		}

		GalaxyPlanetScript FindPlanetAt(Vector2 pos)
		{
			GalaxyPlanetScript found = null;
			float closest = dockDistance;
			foreach (var planet in GalaxyManager.allPlanets) {
				if (!planet || !planet.dockPoint) continue;
				float d = Vector2.Distance(planet.dockPoint.position, pos);
				if (d <= closest) {
					closest = d;
					found = planet;
				}
			}
			return found;
		}

		void SetCurrentPlanet(GalaxyPlanetScript planet)
		{
			var manager = GalaxyManager.instance;
			if (!manager) return;

			manager.currentPlanet = planet;
			if (manager.galaxyGui && manager.galaxyGui.CurrentPlanet != planet) {
				manager.galaxyGui.CurrentPlanet = planet;
			}
		}
	}
}
