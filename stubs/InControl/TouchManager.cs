// Stand-in for InControl: TouchManager, holding the camera that touch controls are laid out for (no touches here).
using UnityEngine;

namespace InControl
{
	public class TouchManager : MonoBehaviour
	{
		public Camera touchCamera;
	}
}
