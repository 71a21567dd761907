/*
 * Sets the screen fader's alpha from how far the player strays above the top marker or below the
 * bottom marker, and leaves the fader alone while the player is between them.
 */
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;

public class FadeBoundsScript:GameBehavior
{
	public Transform topPt;
	public Transform bottomPt;
	public Transform leftPt;
	public Transform rightPt;

	PlayerScript player;

	void Update()
	{
		float newAlpha = -1;
		float edgeOffset = 2;
		float maxAlpha = .98f;

		if (Player.Pos.y > topPt.transform.position.y)
		{
			// There is a 2-unit margin, then the fade runs over 5 units: 4.5 above the top gives
			// (4.5 - 2) / 5 = 0.5, clamped to the range 0 to 0.98.
			float yDist = (Player.Pos.y - topPt.transform.position.y - edgeOffset) / 5;
			newAlpha = Mathf.Min(maxAlpha, Mathf.Max(0, yDist));
		}
		else if (Player.Pos.y < bottomPt.transform.position.y)
		{
			float yDist = (bottomPt.transform.position.y - Player.Pos.y - edgeOffset) / 10;
			newAlpha = Mathf.Min(maxAlpha, Mathf.Max(0, yDist));
		}

		if (newAlpha >= 0)
			AppManager.ScreenFader.Alpha = newAlpha;
	}

	PlayerScript Player
	{
		get
		{
			if (player == null)
			{
				if (GameManager)
					player = GameManager.player1;
				else
					player = FindObjectOfType<PlayerScript>();
			}

			return player;
		}
	}
}
