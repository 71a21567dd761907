/*
 * Shows or hides the assigned tips object on request.
 */
using UnityEngine;

	public class IceCrusherScript : MonoBehaviour
	{
		public Transform tips;

		public void ShowSpikes(bool value)
		{
			tips.gameObject.SetActive(value);
		}
	}
