/*
 * Awake prunes old saves before any Start runs. Start registers the static instance, gives the
 * first PlayerScript found the menu inputs and makes the camera follow it, and OnDestroy clears
 * the instance.
 */
using UnityEngine;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex
{
	public class SaveCentralManager : GameBehavior
    {
        public static SaveCentralManager instance;

        private PlayerScript player;

        void Awake()
        {
            AppManager.SaveData.DeleteOldSaves();
        }
      
        void Start()
		{
            instance = this;
            player = FindObjectOfType<PlayerScript>();
            player.inputSource = AppManager.MenuInputs;
            AppManager.Camera.FollowTarget = player.gameObject;

            AppManager.ScreenFader.FadeFromBlack();
        }

		void Update()
		{
            
		}

        void OnDestroy()
        {
            instance = null;
        }
    }
}
