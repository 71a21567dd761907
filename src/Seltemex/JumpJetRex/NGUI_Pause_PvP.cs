/*
 * The pause menu for PvP matches: quit resets the match and loads the lobby, and back closes the
 * menu.
 */
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class NGUI_Pause_PvP : GuiBehavior
	{
		public UIButton quitButton, backButton;

		void Awake()
		{
			EventDelegate.Add(quitButton.onClick, () => {
				PvPGameManager.ResetMatch();
				AppManager.LoadLevel(LevelNames.PvPLobby);
			});
			EventDelegate.Add(backButton.onClick, Close);
		}
	}
}
