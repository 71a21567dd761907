using UnityEngine;
using TMPro;
using System;

/// <summary>
/// Shows the device's local time in 24-hour hours and minutes.
/// </summary>
public class RexClockScript : MonoBehaviour {
    TextMeshPro time;

    // Use this for initialization
    void Start() {
        time = GetComponentInChildren<TextMeshPro>();
    }

    // Update is called once per frame
    void Update() {
        // Formatted every frame, though the text only changes once a minute.
        time.text = DateTime.Now.ToString("HH:mm");
    }
}
