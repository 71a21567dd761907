using UnityEngine;
using Seltemex.Libs;

/// <summary>
/// Empty component; holds no settings logic.
/// </summary>
public class SettingsManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

}
