/*
 * Collects string constants for physics layers, object tags, input actions and sprite names,
 * grouped in static classes so callers share one spelling. The values must match names defined in
 * the Unity project. Some values differ from their field names, for example PlayerNoCollisions
 * holds "PlayerNoCollision" and XAxis holds "Horizontal". The fields are static but not readonly,
 * so any code can reassign them at runtime.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
public class GamePhysicsLayers{
	public static string Default="Default";
	public static string Obstacles="Obstacles";
	public static string Player="Player";
	public static string PlayerNoCollisions="PlayerNoCollision";
	public static string UI="UI";
    public static string Camera = "Camera";
}

public class GameTags{
	public static string KillPlayer="KillPlayer";
	public static string KillPlayerCrush="KillPlayerCrush";
	public static string KillPlayerElectric="KillPlayerElectric";
	public static string KillPlayerFire="KillPlayerFire";
	public static string KillJets="KillJets";
	
	public static string Player="Player";
	public static string Respawn="Respawn";
	public static string MultiplayerPickup="MultiplayerPickup";
	public static string Ground="Ground";
	public static string Debris="Debris";
	public static string AirCollider="AirCollider";
	public static string HeadCollider="HeadCollider";
	public static string ButtCollider="ButtCollider";
	public static string IceRock="IceRock";
	public static string Robo="Robo";
    public static string Destructible = "Destructible";
    public static string RocketCollider="RocketCollider";
    public static string SpaceBall="SpaceBall";
    /// <summary>
    /// "Untagged" is Unity's built-in default tag.
    /// </summary>
    public static string Untagged="Untagged";
	public static string FlipCollider="FlipCollider";
}

namespace Seltemex.JumpJetRex {
	public class InputType {
        public static string Jump = "Jump";
        /// <summary>
        /// "Horizontal" and "Vertical" are Unity's default input axis names.
        /// </summary>
        public static string XAxis = "Horizontal";
		public static string YAxis = "Vertical";
		public static string Dash = "Dash";
		public static string Ok = "Gui_Ok";
		public static string Back = "Gui_Back";
		public static string Restart = "Restart";
	}
}
public class MiscSprites{
	public static string TINY_STAR="TinyStar";
	public static string TINY_STAR_DISABLED="TinyStarDisabled";
	public static string BIG_STAR="Star";
	public static string BIG_STAR_DISABLED="StarDisabled";

}
