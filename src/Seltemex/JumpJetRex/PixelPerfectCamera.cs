using UnityEngine;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// Sizes the camera on this object so that one art pixel covers pixelZoom screen pixels:
	/// the view is Screen.height / pixelZoom art pixels high. CameraScript sets pixelZoom.
	/// </summary>
	public class PixelPerfectCamera : MonoBehaviour
	{
		public int pixelZoom = 1;
		public float pixelsPerUnit = 100f;

		void LateUpdate()
		{
			var cam = GetComponent<Camera>();
			if(cam == null || pixelZoom < 1) return;
			cam.orthographicSize = Screen.height / 2f / pixelZoom / pixelsPerUnit;
		}
	}
}
