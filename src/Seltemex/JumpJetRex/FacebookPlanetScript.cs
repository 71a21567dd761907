/*
 * Starts a Facebook login asking for profile and friends permissions whenever any 2D collider
 * enters this trigger.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex
{
	public class FacebookPlanetScript : UnityEngine.MonoBehaviour
	{
		void OnTriggerEnter2D(Collider2D col)
		{
			FacebookService.Login("public_profile,user_friends");
		}
	}
}
