// Stand-in for NGUI: UICamera, the list of UI cameras and the axis reader (GetAxis) used for navigation.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public delegate float GetAxisFunc(string name);

	/// <summary>
	/// Reads a navigation axis by name; the engine's Input unless a script replaces it.
	/// </summary>
	public static GetAxisFunc GetAxis = Input.GetAxis;

	/// <summary>
	/// The enabled UI cameras.
	/// </summary>
	public static List<UICamera> list = new List<UICamera>();

	public string horizontalAxisName = "Horizontal";
	public string verticalAxisName = "Vertical";

	static UICamera()
	{
		EngineHost.Resetting += () => {
			list.Clear();
			GetAxis = Input.GetAxis;
		};
	}

	void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
