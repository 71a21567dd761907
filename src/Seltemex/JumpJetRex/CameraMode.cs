/*
 * Values for a bonus room's cameraMode field; four of the six name a scroll direction.
 */
namespace Seltemex.JumpJetRex
{
	public enum CameraMode
	{
		Normal,
		NormalWithEdges,
		ScrollUp,
		ScrollDown,
		ScrollLeft,
		ScrollRight
	}
}
