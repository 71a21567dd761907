/*
 * Keeps the galaxy background centred on the camera and offsets the inner layer by 3% of the
 * camera's distance values for a slight parallax.
 */
using UnityEngine;
namespace Seltemex.JumpJetRex
{
	public class GalaxyBgScript : MonoBehaviour
	{
		public Transform bg0, bg1;

		CameraScript camera;
		void Start()
		{
			camera = AppManager.Camera;
		}

		void LateUpdate()
		{
			float x = camera.transform.position.x;
			float y = camera.transform.position.y;

			transform.position = new Vector2(x, y);
			x = camera.distanceX * .03f;
			y = camera.distanceY * .03f;
			bg1.transform.localPosition = new Vector2(x, y);
		}
	}
}
