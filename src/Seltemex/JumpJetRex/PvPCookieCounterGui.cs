using UnityEngine;
using TMPro;
using Seltemex.JumpJetRex.Player;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// Shows, above a player, how many cookies the player carries in Get The Cookie; hidden while
	/// the player carries none.
	/// </summary>
	public class PvPCookieCounterGui : GameBehavior
	{
		static readonly Vector3 offset = new Vector3(0, 0.3f, 0);

		PlayerScript player;
		TextMeshPro label;
		int numCookies = -1;

		public int NumCookies {
			get { return numCookies; }
			set {
				// Only updates the label when the count changes.
				if (numCookies == value) return;
				numCookies = value;
				label.text = value + string.Empty;
				label.gameObject.SetActive(value > 0);
			}
		}

		public void Init(PlayerScript player)
		{
			this.player = player;
			label = GetComponentInChildren<TextMeshPro>(true);
			label.color = player.model.skin.MainColor;
			NumCookies = 0;
			FollowPlayer();
		}

		void LateUpdate()
		{
			FollowPlayer();
		}

		void FollowPlayer()
		{
			if (player) {
				Pos = player.Pos + offset;
			}
		}
	}
}
