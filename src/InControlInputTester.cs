/*
 * Debugging aid: every frame it logs which of the active InControl device's four action buttons
 * went down this frame, with each control's handle; Start is empty.
 */
using System;
using Seltemex.JumpJetRex;
using UnityEngine;
using InControl;

public class InControlInputTester : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (InputManager.ActiveDevice.Action1.WasPressed)
        {
            // WasPressed is true only on the frame the press begins, so holding a button logs
            // once.
            Debug.LogError("[InControlInputTester] Action 1 Pressed: " + InputManager.ActiveDevice.Action1.Handle);
        }

        if (InputManager.ActiveDevice.Action2.WasPressed)
        {
            Debug.LogError("[InControlInputTester] Action 2 Pressed: " + InputManager.ActiveDevice.Action2.Handle);
        }

        if (InputManager.ActiveDevice.Action3.WasPressed)
        {
            Debug.LogError("[InControlInputTester] Action 3 Pressed: " + InputManager.ActiveDevice.Action3.Handle);
        }

        if (InputManager.ActiveDevice.Action4.WasPressed)
        {
            Debug.LogError("[InControlInputTester] Action 4 Pressed: " + InputManager.ActiveDevice.Action4.Handle);
        }

    }
}
