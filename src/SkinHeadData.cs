/*
 * Serializable store entry for a skin head: its type, whether it is a hat and whether it is sold.
 * The Type setter also sets name to the enum's text.
 */
using UnityEngine;
using FullInspector;
using FullSerializer;
using Seltemex.JumpJetRex;

[System.Serializable]
[fsObject]
public class SkinHeadData {

    [HideInInspector]
    public string name;
    public SkinHeadType type;
    public bool isHat;
    public bool isSoldInStore = true;

    public SkinHeadData(SkinHeadType type) {
        Type = type;
    }

    public SkinHeadType Type {
        get { return type; }
        set {
            type = value;
            name = type.ToString();
        }
    }
    
    /// <summary>
    /// Fixed at 10000 for every head type.
    /// </summary>
    public int baseCost {
        get { return 10000; }
    }

}
