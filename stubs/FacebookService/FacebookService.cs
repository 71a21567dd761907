// Stand-in for the Facebook sign-in service (FacebookService): nothing is signed in here; the login asked for is logged.
using UnityEngine;

namespace Seltemex.Libs {
	public static class FacebookService {
		public static void Login(string permissions) {
			Debug.Log("[FacebookService] Login asked for, permissions: " + permissions);
		}
	}
}
