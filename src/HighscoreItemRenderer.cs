/*
 * Renders one highscore row: SetValue fills in the texts, shows or hides a ghost toggle and
 * listens to it, the two callbacks report selection changes to the owner, and Destroy unsubscribes
 * and removes the row.
 */
using System;
using TMPro;
using UnityEngine;



public class HighscoreItemRenderer : MonoBehaviour {

	public TextMeshPro nameText;
	public TextMeshPro scoreText;
	public Transform underlay;

	public UIToggle ghostToggle;

	public Action<HighscoreItemRenderer> ghostSelected;
	public Action<HighscoreItemRenderer> ghostDeselected;

	public ulong steamId;

	private bool isGhostSelected = false;

	public void SetValue(string name, string score, ulong steamId, bool showGhostToggle = false, bool highlight = false, bool isInvalidGhost = false) {
		this.steamId = steamId;
		nameText.text = name;

		ghostToggle.gameObject.SetActive(showGhostToggle);

		scoreText.text = score;

		underlay.gameObject.SetActive(true);

		// Keeps the starting state so that an off change counts as a deselection only if the
		// toggle was on before.
		isGhostSelected = ghostToggle.value;
		EventDelegate.Add(ghostToggle.onChange, OnGhostToggle);

		if (highlight) {
			nameText.color = scoreText.color = Color.white;
		}

		// An invalid ghost is tinted red at 0.75 alpha and its toggle is hidden, which overrides
		// the white highlight.
		if (isInvalidGhost && showGhostToggle) {
			var color = Color.red;
			color.a = .75f;
			nameText.color = scoreText.color = color;
			ghostToggle.gameObject.SetActive(false);
		}
	}

	void OnGhostToggle() {
		if (ghostToggle.value && ghostSelected != null) {
			ghostSelected(this);
		} else if(!ghostToggle.value && isGhostSelected && ghostDeselected != null) {
			ghostDeselected(this);
		}
		// Updated after dispatch so the next change is compared against this one.
		isGhostSelected = ghostToggle.value;
	}

	internal void Destroy() {
		EventDelegate.Remove(ghostToggle.onChange, OnGhostToggle);
		Destroy(gameObject);
	}
}
