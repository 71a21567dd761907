/*
 * Menu control for rebinding one key action with one or two buttons. Clicking a button makes it
 * active and shows "???". The next key pressed in Update is stored in the save's key map for that
 * slot. Clearing the active button refreshes the labels from the key map, and clicking the active
 * button again cancels.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using TMPro;

public class MainMenuKeyControlScript : MonoBehaviour
{
    public UIButton key1;
    TextMeshPro key1Label;
    public UIButton key2;
    TextMeshPro key2Label;

    public KeyMaps.Type type;

    public KeyMaps keyMaps;
    UIButton activeButton;

    // Use this for initialization
    void Start()
    {
        EventDelegate.Add(key1.onClick, delegate() {
            OnKeyClicked(key1);
        });

        if(key2 != null) {
              EventDelegate.Add(key2.onClick, delegate() {
                OnKeyClicked(key2);
            });
        }
        
        InitKeys();    
    }
    
    void OnEnable() {
        // Skips the refresh while keyMaps is null. Once UpdateButtonLabels has assigned it,
        // re-enabling the object refreshes the labels.
        if(keyMaps != null) {
            InitKeys();
        }
    }
    
    void InitKeys() {
        key1Label = key1.GetComponentInChildren<TextMeshPro>();
        if(key2 != null) {
            key2Label = key2.GetComponentInChildren<TextMeshPro>();
        }
        
        UpdateButtonLabels();
    }
    
    public void UpdateButtonLabels() {
        keyMaps = AppManager.SaveData.AppSettings.keyMap;
        key1Label.text = keyMaps.Get(type, 0).ToString();
        if(key2) {
            key2Label.text = keyMaps.Get(type, 1).ToString();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(ActiveButton != null && Input.anyKeyDown) {
            var key = FetchKey();
            if(key != KeyCode.None && key != KeyCode.Escape) {
                // key1 uses slot 0 and any other button uses slot 1. Escape, or no matching key,
                // cancels without changing the binding.
                keyMaps.Set(type, key, ActiveButton == key1 ? 0 : 1, true);
            }
            
            ActiveButton = null;
        }
    }

    public UIButton ActiveButton {
        get {
            return activeButton;
        }
        set {
            activeButton = value;
            if(activeButton) {
                activeButton.GetComponentInChildren<TextMeshPro>().text = "???";
            }
            else {
                UpdateButtonLabels();
            }
        }
    }

    void OnKeyClicked(UIButton key) {
        var label = key.GetComponentInChildren<TextMeshPro>();
        if(ActiveButton != key) {
            ActiveButton = key;
        }
        else {
            ActiveButton = null;
        }
    }

    KeyCode FetchKey() {
        // Casts each index below the number of KeyCode names to a KeyCode and returns the first
        // one held, or None.
        int keyCount = System.Enum.GetNames(typeof(KeyCode)).Length;
        for(int i=0; i<keyCount; i++) {
            if(Input.GetKey((KeyCode)i)) {
               return (KeyCode)i;
            }
        }

        return KeyCode.None;
    }
}
