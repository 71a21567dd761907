/*
 * A demo thank-you dialog: OK opens the Steam overlay on this app's store page with the
 * add-to-cart flag, and Cancel closes the dialog.
 */
using Steamworks;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
    public class NGUI_DemoThanks : GuiBehavior
    {
        public UIButton okButton;
        public UIButton cancelButton;

        void Start()
        {
            
            EventDelegate.Add(okButton.onClick, OnOkClicked);
            EventDelegate.Add(cancelButton.onClick, Close);
        }

        public void OnOkClicked()
        {
            SteamFriends.ActivateGameOverlayToStore(new AppId_t(AppManager.SteamAppId), EOverlayToStoreFlag.k_EOverlayToStoreFlag_AddToCartAndShow);
        }
    }
}
