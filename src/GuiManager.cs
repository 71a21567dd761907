/*
 * Keeps one GUI screen active under this object. Showing a screen deactivates the current one,
 * keeps it as the previous screen, activates the new one and records its GuiScreen kind. Screens
 * are found among children, passed in by the caller, or built once from prefabs and cached. Most
 * show calls also set AppManager.TimeScale, where 0 pauses, and toggle the underlay, and Close
 * undoes both. Each frame Update keeps non-NGUI screens on the camera, adjusts the atlas pixel
 * size and recomputes the shared scale that screens read in UpdateLayout.
 */
using Seltemex.Core;
using Seltemex.JumpJetRex;
using UnityEngine;

[System.Serializable]
public class GuiPrefabs {
	public Transform WarpOutGui;
	public Transform MissionStartGui;
	public Transform FloatyPrefab;
}

public class GuiManager : Seltemex.JumpJetRex.GameBehavior {

	public GuiPrefabs prefabs;

	public UIAtlas nguiAtlas;
	UIRoot nguiRoot;

	Seltemex.JumpJetRex.GuiBehavior activeGui;
	Seltemex.JumpJetRex.GuiBehavior prevGui;

	public GuiScreen currentScreen;

	public GameObject underlay;
	public UISprite overlay;

	//Cache
	Seltemex.JumpJetRex.MissionStartGui missionStart;
	Seltemex.JumpJetRex.WarpOutGui warpOut;
	Seltemex.JumpJetRex.GameGuiScript game;
	Seltemex.JumpJetRex.GalaxyGuiScript galaxy;

	TweenColor overlayTween;


	public Vector3 scale;

	private void Awake() {
		nguiRoot = GetComponentInChildren<UIRoot>();
	}

    public Seltemex.JumpJetRex.GuiBehavior ActiveGui
    {
        get
        {
            return activeGui;
        }
    }

    void Update() {
		// Screens without a UIPanel follow the camera, and the offset cancels the camera z, so a
		// camera at (4, 2, -10) puts the gui at (4, 2, 0).
		if (activeGui && !IsNgui(activeGui)) {
			activeGui.transform.position = AppManager.Camera.transform.position + new Vector3(0, 0, -AppManager.Camera.transform.position.z);
		}

		//Adjust NGUI Atlas..
		if (Screen.height < nguiRoot.manualHeight) {
			nguiAtlas.pixelSize = (float)nguiRoot.manualHeight / Screen.height;
		} else if (AppManager.Camera.height > 1600) {
			nguiAtlas.pixelSize = 2;
		}


		// An orthographic size of 5 gives a scale of (3.75, 3.75, 1).
		float s = AppManager.Camera.Camera.orthographicSize * .75f;
		scale = new Vector3(s, s, 1);
	}

	#region Main API Begin


	internal T Find<T>() where T : Seltemex.JumpJetRex.GuiBehavior {
		return GetComponentInChildren<T>(true);
	}

	/// <summary>
	/// Inactive children are searched too; if none matches, SetActiveGui receives null and only
	/// hides the current screen, while the time scale and underlay are still applied.
	/// </summary>
	public T ShowNGUI<T>(bool showUnderlay = true, bool pauseGame = true) where T : Seltemex.JumpJetRex.GuiBehavior {

		AppManager.TimeScale = pauseGame ? 0 : 1;
		underlay.gameObject.SetActive(showUnderlay);
		var screen = GetComponentInChildren<T>(true);
		SetActiveGui(screen);
		return screen;
	}

	public void ShowGameGui(Seltemex.JumpJetRex.GameGuiScript gui) {
		AppManager.TimeScale = 1;
		game = gui;
		underlay.gameObject.SetActive(false);
		SetActiveGui(gui, GuiScreen.Game);
	}

	public void ShowGalaxy(Seltemex.JumpJetRex.GalaxyGuiScript gui) {
		AppManager.TimeScale = 1;
		galaxy = gui;
		underlay.gameObject.SetActive(false);
		SetActiveGui(gui, GuiScreen.Galaxy);
	}

	public Seltemex.JumpJetRex.NGUI_MessageDialog MessageDialog(string message, string title = null, bool localizeText = true) {
		var gui = ShowNGUI<Seltemex.JumpJetRex.NGUI_MessageDialog>();
		// The dialog instance is reused, so handlers set by an earlier caller are dropped before
		// the new text is shown.
		gui.cancelled = gui.closed = null;
		gui.SetText(message, title, localizeText);
		return gui;
	}

	#endregion

	public void SetActiveGui(Seltemex.JumpJetRex.GuiBehavior gameObject) {
		GuiScreen screen = GetTypeForGameObject(gameObject);
		SetActiveGui(gameObject, screen);
	}

	/// <summary>
	/// The outgoing gui becomes prevGui only when it is non-null, and passing null just hides the
	/// current one. Calling Update right away sets the position and scale before the first frame.
	/// </summary>
	public void SetActiveGui(Seltemex.JumpJetRex.GuiBehavior gui, GuiScreen type) {
		if (activeGui != null) {
			SetActive(activeGui, false);
			prevGui = activeGui;
		}
		activeGui = gui;
		currentScreen = type;
		if (activeGui != null) {
			SetActive(activeGui, true);
			Update();
		}
	}

	void SetActive(Seltemex.JumpJetRex.GuiBehavior gui, bool value) {
		gui.IsActive = value;
	}

	/// <summary>
	/// Goes back one step only: prevGui is cleared, so a second call does nothing. currentScreen is
	/// not updated here.
	/// </summary>
	public void ShowPrevGui() {
		if (prevGui != null) {
			if (activeGui != null) SetActive(activeGui, false);
			activeGui = prevGui;
			activeGui.IsActive = true;
			prevGui = null;
		}
	}

	#region Screens

	/// <summary>
	/// Only MissionStartGui and WarpOutGui are built; any other T returns null and leaves the
	/// active gui as it is, although the underlay and time scale have already been changed.
	/// </summary>
	public T ShowScreen<T>(bool showUnderlay = false, bool pauseGame = true) where T : Seltemex.JumpJetRex.GuiBehavior {
		underlay.gameObject.SetActive(showUnderlay);
		AppManager.TimeScale = pauseGame ? 0 : 1;

		GuiScreen screenType = GuiScreen.None;
		T screen = null;
		if (typeof(T) == typeof(Seltemex.JumpJetRex.MissionStartGui)) {
			screenType = GuiScreen.MissionStart;
			screen = Create<Seltemex.JumpJetRex.MissionStartGui>(prefabs.MissionStartGui, ref missionStart) as T;
		} else if (typeof(T) == typeof(Seltemex.JumpJetRex.WarpOutGui)) {
			screenType = GuiScreen.WarpOutGui;
			screen = Create<Seltemex.JumpJetRex.WarpOutGui>(prefabs.WarpOutGui, ref warpOut) as T;
		}
		
		if (screen != null) {
			SetActiveGui(screen, screenType);
			screen.UpdateLayout();
		}
		return screen;
	}

	/// <summary>
	/// A null screen or an unlisted type gives None.
	/// </summary>
	public GuiScreen GetTypeForGameObject(Seltemex.JumpJetRex.GuiBehavior screen) {
		GuiScreen screenType = GuiScreen.None;

		if (screen != null) {
			if (screen is Seltemex.JumpJetRex.GalaxyGuiScript) {
				screenType = GuiScreen.Galaxy;
			} else if (screen is Seltemex.JumpJetRex.GameGuiScript) {
				screenType = GuiScreen.Game;
			} else if (screen is Seltemex.JumpJetRex.MissionStartGui) {
				screenType = GuiScreen.MissionStart;
			} else if (screen is Seltemex.JumpJetRex.WarpOutGui) {
				screenType = GuiScreen.WarpOutGui;
			}
		}

		return screenType;
	}

	#endregion

	bool IsNgui(Seltemex.JumpJetRex.GuiBehavior gui) {
		return gui.GetComponentInChildren<UIPanel>(true) != null;
	}

	/// <summary>
	/// Returns the cached instance if there is one. Otherwise it instantiates the prefab once,
	/// stores the result through the ref field and parents it under this manager.
	/// </summary>
	T Create<T>(Transform prefab, ref T instance) where T : MonoBehaviour {
		if (instance != null) {
			return instance;
		}
		instance = Instantiate(prefab).GetComponent<T>();
		instance.transform.parent = transform;
		return instance;
	}

	internal void Floaty(string amount, Vector3 Pos, float sizeModifier = 0, Color? color = null) {
		// Builds a rich-text size tag: a modifier of 4 gives "<size=+4>", -2 gives "<size=-2>" and
		// 0 gives "<size=+0>".
		string size = "<size=+" + sizeModifier + ">";
		if (sizeModifier < 0) {
			size = "<size=" + sizeModifier + ">";
		}
		var f = Instantiate(prefabs.FloatyPrefab).GetComponent<FloatyScript>();
		f.transform.position = Pos;
		f.Float(size + amount + "</size>", color);
	}

	/// <summary>
	/// Resumes time, hides the underlay and deactivates the current gui, which then becomes
	/// prevGui.
	/// </summary>
	internal void Close() {
		AppManager.TimeScale = 1;
		underlay.gameObject.SetActive(false);
		SetActiveGui(null);
	}
}
