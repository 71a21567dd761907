/*
 * Shows up to ten leaderboard rows for one level, chosen by a world tab, a friends tab or a rivals
 * tab centred on the player's own rank, and optionally lets the player tick up to three ghosts by
 * Steam id. Callers pass the current ghost selection to SetSelectedGhost and then call SetLevel,
 * which runs RefreshScores. RefreshScores picks a row range, and LoadScores starts a coroutine
 * that fetches entries and hands them to SetScores, which rebuilds the rows from a template.
 * selectedGhosts is the working selection and prevGhosts the snapshot it is compared against by
 * GhostsDirty and restored from by Cancel.
 */
using UnityEngine;
using System.Collections.Generic;

using Cosmos;
using Seltemex.Libs;

namespace Seltemex.JumpJetRex
{
	public class NGUI_HighscoreScript : GuiBehavior
	{
		public Transform headers, headers_NoGhost, content, loadingSpinner, noScoresFound, buttons, buttons_NoGhost;
		public UIButton backButton0, backButton1, confirmButton, resetButton;
		public TMPro.TextMeshPro levelTitle;
		public Transform rendererTemplate, rendererTemplate_NoGhost;
		private Transform renderersContainer;
		public UIToggle worldTab, friendsTab, rivalsTab;
		private List<HighscoreItemRenderer> itemRenderers;
		private LevelData currentLevel;
		private bool ghostToggle;

		public List<ulong> selectedGhosts = new List<ulong>();
		private List<ulong> prevGhosts = new List<ulong>();

		private void Start()
		{
			// Shows the spinner and hides content until the first non-empty result arrives.
			IsLoading = true;
			itemRenderers = new List<HighscoreItemRenderer>();
			// The templates stay hidden and are only cloned; each clone is switched on in
			// SetScores.
			rendererTemplate.gameObject.SetActive(false);
			rendererTemplate_NoGhost.gameObject.SetActive(false);
			// Cloned rows go under this child of content, so a refresh can destroy them without
			// touching the templates.
			renderersContainer = NGUITools.AddChild(content.gameObject).transform;
			renderersContainer.gameObject.name = "Renderers";

			// Toggles in a group also fire onChange when switched off, so the value check makes
			// only the newly selected tab trigger a reload.
			EventDelegate.Add(worldTab.onChange, () => { if (worldTab.value) RefreshScores(); });
			EventDelegate.Add(friendsTab.onChange, () => { if (friendsTab.value) RefreshScores(); });
			EventDelegate.Add(rivalsTab.onChange, () => { if (rivalsTab.value) RefreshScores(); });

			EventDelegate.Add(backButton0.onClick, Cancel);
			EventDelegate.Add(backButton1.onClick, Cancel);
			EventDelegate.Add(confirmButton.onClick, Close);
			EventDelegate.Add(resetButton.onClick, OnResetClicked);
		}

		private void OnResetClicked()
		{
			selectedGhosts.Clear();
			UpdateCheckedGhosts();
		}

		public bool GhostsDirty
		{
			get
			{
				// The comparison depends on order: prev [5, 7] against selected [7, 5] counts as
				// dirty even though the ids match.
				if (prevGhosts.Count != selectedGhosts.Count) return true;
				for (int i = selectedGhosts.Count; i-- > 0;) {
					if (selectedGhosts[i] != prevGhosts[i]) return true;
				}
				return false;
			}
		}

		public void Cancel()
		{
			// Both fields now refer to the same list, so GhostsDirty reads false after a cancel.
			selectedGhosts = prevGhosts;
			Close();
		}

		private void RefreshScores()
		{
			// Tab changes made before SetLevel has supplied a level do nothing.
			if (currentLevel == null) return;
			headers.gameObject.SetActive(ghostToggle);
			headers_NoGhost.gameObject.SetActive(!ghostToggle);
			buttons.gameObject.SetActive(ghostToggle);
			buttons_NoGhost.gameObject.SetActive(!ghostToggle);
			levelTitle.text = currentLevel.name;
			if (worldTab.value) {
				LoadScores(currentLevel, Highscores.Type.Global, 1, 10);
			} else if (friendsTab.value) {
				LoadScores(currentLevel, Highscores.Type.Friends, 1, 10);
			} else {
				// The rivals tab needs the player's own rank first, so the spinner is shown during
				// that extra asynchronous lookup.
				IsLoading = true;
				// With no own score, the window falls back to rank 100. A rank of 50 requests rows
				// 42 to 52, which puts the player near the bottom of the ten rows shown.
				var rank = 100;
				Highscores.GetOwnScore(currentLevel.name, score => {
					if (score != null) rank = score.rank;
					LoadScores(currentLevel, Highscores.Type.Global, rank - 8, rank + 2);
				});
			}
		}

		protected override void CheckUserInputs()
		{
			// Back and Start both discard ghost changes, the same as the back buttons.
			if (AppManager.MenuInputs.WasBackPressed || AppManager.MenuInputs.WasStartPressed) {
				Cancel();
			}
		}

		void SetScores(List<HighscoreEntry> scores)
		{
			// An empty list returns early, so the previous rows and the loading state stay as they
			// were.
			if (scores.Count == 0) return;
			IsLoading = false;
			foreach (var row in itemRenderers) row.Destroy();
			itemRenderers.Clear();

			// Rows start at the template's world position and step down 0.110 units each, so the
			// tenth row sits 0.99 below the first.
			var pos = rendererTemplate.transform.position;
			foreach (var entry in scores) {
				var template = ghostToggle ? rendererTemplate : rendererTemplate_NoGhost;
				var row = NGUITools.AddChild(renderersContainer.gameObject, template.gameObject).transform;
				row.transform.position = pos;
				row.gameObject.SetActive(true);

				// GetComponentInParent checks the cloned row itself before its parents.
				var r = row.GetComponentInParent<HighscoreItemRenderer>();
				itemRenderers.Add(r);
				var name = entry.rank + ". " + entry.displayName;
				var score = entry.score.ToString();
				var steamId = entry.steamId;
				var isLocal = entry.steamId == AppManager.SaveData.steamId;
				// An upload handle of zero marks an entry with no ghost, and that is passed to the
				// row as its disabled flag.
				var hasGhost = entry.steamUgcHandle != 0;
				r.SetValue(name, score, steamId, ghostToggle, isLocal, !hasGhost);

				if (ghostToggle) {
					// Rows for ids that are already selected open checked, so a reload keeps the
					// ticks visible.
					if (selectedGhosts.IndexOf(steamId) != -1) {
						r.ghostToggle.value = true;
					}
					r.ghostSelected = OnGhostSelected;
					r.ghostDeselected = OnGhostDeselected;
				}

				pos.y -= .110f;
				// The count is checked after each row is added, so no more than ten rows are built
				// even when the service returns more entries.
				if (itemRenderers.Count >= 10) break;
			}
		}

		void OnGhostDeselected(HighscoreItemRenderer renderer)
		{
			// The loop walks backwards so RemoveAt does not shift an unvisited item, and every
			// copy of the id is removed.
			for (int i = selectedGhosts.Count; i-- > 0;) {
				if (selectedGhosts[i] == renderer.steamId) selectedGhosts.RemoveAt(i);
			}
		}

		void OnGhostSelected(HighscoreItemRenderer renderer)
		{
			// A new id is appended and the oldest is dropped until three remain. Picking a fourth
			// ghost from [A, B, C] gives [B, C, D], and UpdateCheckedGhosts then unticks A's row.
			if (selectedGhosts.IndexOf(renderer.steamId) == -1) selectedGhosts.Add(renderer.steamId);
			while (selectedGhosts.Count > 3) selectedGhosts.RemoveAt(0);
			UpdateCheckedGhosts();
		}

		void UpdateCheckedGhosts()
		{
			// The list is null until Start has run, which can be after SetSelectedGhost is called
			// on a newly shown panel.
			if (itemRenderers == null) return;
			foreach (var o in itemRenderers) {
				o.ghostToggle.value = selectedGhosts.IndexOf(o.steamId) != -1;
			}
		}

		/// <summary>
		/// This property is write-only, and every write also hides the "no scores" notice.
		/// </summary>
		private bool IsLoading
		{
			set
			{
				content.gameObject.SetActive(!value);
				loadingSpinner.gameObject.SetActive(value);
				noScoresFound.gameObject.SetActive(false);
			}
		}

		public void SetSelectedGhost(List<ulong> selectedGhosts)
		{
			// Both lists are copies, so ticking rows never alters the caller's list and the
			// snapshot stays fixed for GhostsDirty.
			prevGhosts = new List<ulong>(selectedGhosts);
			this.selectedGhosts = new List<ulong>(selectedGhosts);
			UpdateCheckedGhosts();
		}

		public void SetLevel(LevelData value, bool ghostToggle=false)
		{
			// The flag chooses which headers, buttons and row template are used, and whether rows
			// take ghost callbacks.
			this.ghostToggle = ghostToggle;
			currentLevel = value;
			RefreshScores();
		}

		private void LoadScores( LevelData level, Highscores.Type type, int rowStart=1, int rowEnd=10)
		{
			// Any load still waiting out its short delay is stopped before the new one starts, so
			// quick tab switches do not both fetch.
			StopAllCoroutines();
			StartCoroutine(_LoadScores(level, type, rowStart, rowEnd));
		}

		private System.Collections.IEnumerator _LoadScores( LevelData level, Highscores.Type type,
														int rowStart, int rowEnd)
		{
			IsLoading = true;
			currentLevel = level;
			levelTitle.text = level.name;
			yield return StartCoroutine(CoroutineUtils.WaitForRealSeconds(.1f));
			Highscores.GetScores(level.name, type, rowStart, rowEnd, null, entries => {
				// A null or empty result shows the notice and hides the spinner but leaves content
				// hidden.
				if (entries == null || entries.Count == 0) {
					noScoresFound.gameObject.SetActive(true);
					loadingSpinner.gameObject.SetActive(false);
					return;
				}

				// The reply can arrive after the panel has been hidden, and in that case no rows
				// are built.
				if (!gameObject.activeSelf) return;
				SetScores(entries);

				foreach (var score in entries) {
					// The local player's entry refreshes the saved rank and time for this level.
					if (score.steamId == SteamManager.SteamId) {
						AppManager.CurrentSave.SetLevelRank(score.rank, level);
						AppManager.CurrentSave.SetLevelTime(score.score, level, true);
					}
				}
			});
		}
	}
}
