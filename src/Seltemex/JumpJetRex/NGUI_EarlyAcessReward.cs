/*
 * A reward dialog whose single button closes it.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex{
    public class NGUI_EarlyAcessReward : GuiBehavior
    {
        public UIButton okButton;
        
        void Start(){
            EventDelegate.Add(okButton.onClick, Close);
        }
    }
}
