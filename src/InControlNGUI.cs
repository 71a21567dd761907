/*
 * Makes NGUI read the first UI camera's horizontal and vertical axes from the active InControl
 * device, and other axes from Unity's Input.
 */
using InControl;
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.Libs;

public class InControlNGUI : MonoBehaviour
{
	void Start()
	{

		UICamera.GetAxis = delegate( string name ) {
			if (name == UICamera.list[0].horizontalAxisName) return InputManager.ActiveDevice.Direction.X;
			if (name == UICamera.list[0].verticalAxisName) return InputManager.ActiveDevice.Direction.Y;
			return Input.GetAxis( name );
		};
	}
}
