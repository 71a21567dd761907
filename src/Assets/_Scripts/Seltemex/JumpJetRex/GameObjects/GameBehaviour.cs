using UnityEngine;

namespace Assets._Scripts.Seltemex.JumpJetRex.GameObjects
{
	/// <summary>
	/// Has no members. The shared behaviour is in Seltemex.JumpJetRex.GameBehavior.
	/// </summary>
	class GameBehaviour
	{
	}
}
