/*
 * Edits the app settings in place while keeping a clone, oldSettings, to restore from. The volume
 * sliders take effect at once, and the toggles and resolution are written in Apply and pushed
 * through AppManager.ApplySettings. If fullscreen or resolution changed, the confirm panel
 * decides: its apply callback clears oldSettings and saves, and its revert callback copies the
 * clone back. Close restores from oldSettings whenever it is still set, so leaving without
 * applying undoes live changes such as volume.
 */
using System;
using System.Collections.Generic;
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class NGUI_MainSettingsMenu : GuiBehavior
	{
		public NGUI_MainSettingsConfirmResScript confirmResPanel;
		public UIPanel mainPanel;
		public UIToggle fullscreenToggle, vsyncToggle;
		public UIPopupList resolutionList;
		public UISlider fxSlider, musicSlider;
		public UIToggle autoGhostToggle, dashCancelToggle;
		public UIButton resetControlsButton, applyButton, cancelButton;

		/// <summary>
		/// Maps "WxH" labels to resolutions. The editor list never fills it, so Apply cannot change
		/// resolution in the editor.
		/// </summary>
		Dictionary<String, Resolution> resolutionsByLabel = new Dictionary<String, Resolution>();

		private AppSettings settings;
		private AppSettings oldSettings;

		bool wasStarted;
		float screenWidth, screenHeight;
		float origTimeScale;

		private void Start()
		{
			wasStarted = true;
			// The dropdown is filled before Settings is assigned so the saved resolution label can
			// be selected.
			PopulateResolutionDropdown();
			resolutionList.opened += OnResolutionsOpened;
			// Volume is written straight into the live settings and the mixer, so Close can
			// restore the previous values from the clone.
			EventDelegate.Add(fxSlider.onChange, () => { settings.fxVolume = fxSlider.value; Sounds.FxMaster = fxSlider.value; });
			EventDelegate.Add(musicSlider.onChange, () => { settings.musicVolume = musicSlider.value; Sounds.MusicMaster = musicSlider.value; });

			Settings = AppManager.SaveData.AppSettings;
			EventDelegate.Add(resetControlsButton.onClick, () => { ResetControls(); });
			EventDelegate.Add(cancelButton.onClick, () => { Close(); });
			EventDelegate.Add(applyButton.onClick, () => { Apply(); });
		}

		private void OnResolutionsOpened(List<UILabel> labels)
		{
			foreach (var label in labels) {
				// Update color
				var size = GetScreenSizeFromLabel(label.text);
				var screenAspect = screenWidth / screenHeight;
				var labelAspect = size.x / size.y;
				// A label turns green when its aspect is within 0.02 of the first list entry's.
				// Against 1920x1080 (1.778), 1280x720 matches and 1680x1050 (1.6) does not.
				if (Math.Abs(labelAspect-screenAspect) < .02f) {
					label.color = new Color(0, .65f, 0, 1);
				}
			}
		}

		private void OnEnable()
		{
			// After the first show, each reopen reloads the saved settings. The first time, Start
			// does this.
			if (wasStarted) Settings = AppManager.SaveData.AppSettings;
			origTimeScale = AppManager.TimeScale;
		}

		private void ResetControls()
		{
			// The default key map replaces the current one, and the key labels are redrawn to
			// match.
			settings.keyMap = new KeyMaps();
			foreach (var control in GetComponentsInChildren<MainMenuKeyControlScript>()) control.UpdateButtonLabels();
		}

		public override void Close()
		{
			// A non-null clone means nothing was applied, so it is copied back and re-applied.
			// Apply clears it before calling Close.
			if (oldSettings != null) {
				settings.CopyFrom(oldSettings, false);
				AppManager.ApplySettings(settings, true);
			}
			ShowPanel(mainPanel.gameObject);
			base.Close();
		}

		private AppSettings Settings
		{
			set
			{
				settings = value;
				// The clone is the restore point used by Close and by the revert callback.
				oldSettings = value.Clone();

				IsFullscreen = settings.isFullscreen;
				IsVsync = settings.isVsync;
				FxVolume = settings.fxVolume;
				MusicVolume = settings.musicVolume;
				AutoLoadGhosts = !settings.disableAutoGhost;
				DashCancel = !settings.disableDashCancel;
				// A zero width or height means no resolution was stored, so the dropdown keeps its
				// default.
				if (settings.screenHeight != 0 && settings.screenWidth != 0) {
					resolutionList.value = GetResLabel(settings.screenWidth, settings.screenHeight);
				}

				// Update key mapping
				foreach (var control in GetComponentsInChildren<MainMenuKeyControlScript>()) control.UpdateButtonLabels();
			}
		}

		public void Apply()
		{
			Debug.Log("Apply");
			var resChanged = false;
			// A fullscreen change is treated like a resolution change and also asks for
			// confirmation.
			if (settings.isFullscreen != IsFullscreen) {
				settings.isFullscreen = IsFullscreen;
				resChanged = true;
			}


			// A label not in the map, as in the editor list, leaves the stored resolution as it
			// is.
			if (resolutionsByLabel.ContainsKey(resolutionList.value)) {
				var res = resolutionsByLabel[resolutionList.value];
				if (res.width != settings.screenWidth || res.height != settings.screenHeight) {
					settings.screenWidth = res.width;
					settings.screenHeight = res.height;
					resChanged = true;
				}
			}

			settings.isVsync = IsVsync;
			settings.disableAutoGhost = !AutoLoadGhosts;
			settings.disableDashCancel = !DashCancel;
			// The settings are applied before confirmation so the new mode is visible during the
			// countdown.
			AppManager.ApplySettings(settings, false);

			if (resChanged) {
				ShowPanel(confirmResPanel.gameObject);
				// Both callbacks are replaced on every Apply, so only the latest one runs.
				confirmResPanel.applyClicked = () => {
					oldSettings = null;
					AppManager.Save();
					Close();
				};
				confirmResPanel.revertClicked = () => {
					ShowPanel(mainPanel.gameObject);
					settings.CopyFrom(oldSettings, true);
					AppManager.ApplySettings(settings, true);
					// Reassigning Settings re-clones the restored values and resets every control
					// to them.
					Settings = settings;
				};
			} else {
				oldSettings = null;
				AppManager.Save();
				Close();
			}
		}

		private void ShowPanel(GameObject gameObject)
		{
			mainPanel.gameObject.SetActive(false);
			confirmResPanel.gameObject.SetActive(false);
			// Both panels are hidden first. A null argument leaves both hidden.
			if (gameObject) gameObject.SetActive(true);
		}

		private string GetResLabel(int width, int height)
		{
			return width+"x" + height;
		}

		private void PopulateResolutionDropdown()
		{
			if (!Application.isEditor) {
				// Add below resolutions from unity
				for (int i = Screen.resolutions.Length; i-- > 0;) {
					var res = Screen.resolutions[i];
					var label = GetResLabel(res.width, res.height);
					if (resolutionsByLabel.ContainsKey(label)) continue;
					resolutionsByLabel.Add(label, res);
					resolutionList.AddItem(label);
					if (resolutionList.items.Count == 1) resolutionList.value = label;
				}
			} else {
				// For editor: Use these resolutions
				resolutionList.AddItem("1920x1080");
				resolutionList.AddItem("1920x1050");
				resolutionList.AddItem("1680x1050");
				resolutionList.AddItem("1600x1000");
				resolutionList.AddItem("1280x720");
				resolutionList.AddItem("1280x730");
			}
			
			// The size defaults to 1920x1080 and is replaced by the first list item's size, which
			// is the reference aspect for colouring.
			screenWidth = 1920;
			screenHeight = 1080;
			if (resolutionList.items.Count > 0) {
				var size = GetScreenSizeFromLabel(resolutionList.items[0]);
				screenWidth = size.x;
				screenHeight = size.y;
			}
		}

		private Vector2 GetScreenSizeFromLabel(string label)
		{
			int width, height;
			var parts = label.Split('x');
			// "1280x720" gives (1280, 720). A part that fails to parse becomes 0, and a label
			// without exactly one 'x' gives 1920x1080.
			if (parts.Length == 2) {
				int.TryParse(parts[0], out width);
				int.TryParse(parts[1], out height);
				return new Vector2(width, height);
			}
			return new Vector2(1920, 1080);
		}

		public bool IsFullscreen
		{
			get { return fullscreenToggle.value; }
			set { fullscreenToggle.value = value; }
		}

		public bool IsVsync
		{
			get { return vsyncToggle.value; }
			set { vsyncToggle.value = value; }
		}

		public bool AutoLoadGhosts
		{
			get { return autoGhostToggle.value; }
			set { autoGhostToggle.value = value; }
		}

		public bool DashCancel
		{
			get { return dashCancelToggle.value; }
			set { dashCancelToggle.value = value; }
		}

		public float FxVolume
		{
			get { return fxSlider.value; }
			set { fxSlider.value = value; }
		}

		public float MusicVolume
		{
			get { return musicSlider.value; }
			set { musicSlider.value = value; }
		}
	}
}
