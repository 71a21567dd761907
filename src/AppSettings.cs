/*
 * Holds the player's video, audio, gameplay and key-binding settings, marked for both .NET and
 * FullSerializer serialization. The constructor and the deserialization callback both run
 * VerifyData, so a missing keyMap is replaced with a new KeyMaps instance. Clone builds a fresh
 * instance and fills it through CopyFrom.
 */
using System;
using System.Runtime.Serialization;
using FullInspector;
using FullSerializer;
using Seltemex.JumpJetRex;

[System.Serializable]
[fsObject]
public class AppSettings : IDeserializationCallback {
    public bool isFullscreen = true;
    public bool isVsync;
    public float fxVolume = 0.25f;
    public float musicVolume = 0.35f;
    public int screenWidth;
    public int screenHeight;
    public int targetFps = 100;
    public bool disableAutoGhost;
    public bool disableDashCancel;
    public KeyMaps keyMap;

    public AppSettings() {
        VerifyData();
    }

    public void VerifyData() {
        if(keyMap == null) {
            keyMap = new KeyMaps();
        }
    }

    public void OnDeserialization(System.Object sender){
        VerifyData();
    }

    public AppSettings Clone() {
        return new AppSettings().CopyFrom(this);
    }

    /// <summary>
    /// Always copies the display fields; when videoOnly is true, volumes, the two gameplay toggles
    /// and keyMap keep this instance's current values. Returns this so it can be chained, as Clone
    /// does.
    /// </summary>
    internal AppSettings CopyFrom(AppSettings oldSettings, bool videoOnly = false) {
        isFullscreen = oldSettings.isFullscreen;
        isVsync = oldSettings.isVsync;
        screenWidth = oldSettings.screenWidth;
        screenHeight = oldSettings.screenHeight;
        targetFps = oldSettings.targetFps;

        if(!videoOnly) {
            musicVolume = oldSettings.musicVolume;
            fxVolume = oldSettings.fxVolume;
            disableAutoGhost = oldSettings.disableAutoGhost;
            disableDashCancel = oldSettings.disableDashCancel;
            keyMap = oldSettings.keyMap.Clone();
        }

        return this;
    }
}
