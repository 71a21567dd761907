/*
 * Fills one round-over row from a player source: head sprite and name colour come from the
 * player's skin, the first-place icon comes from the caller, and stars are lit according to the
 * player's match score.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using TMPro;

public class NGUI_PvPRoundOver_ScoreRenderer : GameBehavior
{
	public List<tk2dSprite> stars;
	public TextMeshPro nameText;
	public tk2dSprite rexHead;
	public GameObject firstPlaceIcon;
	
	/// <summary>
	/// Lights the first value stars and greys the rest; with four stars, a value of 2 lights two,
	/// and any value of four or more lights all of them.
	/// </summary>
	public int NumStars {
		set
		{
			for(var i = 0; i < stars.Count; i++)
			{
				stars[i].SetSprite(i < value ? "TinyStar" : "TinyStarDisabled");
			}
		}
	}
	
	public void SetPlayer(PlayerSource player, bool isFirst) {
		rexHead.disableSharedMaterials = true;
		rexHead.GetComponent<Renderer>().material = player.Instance.material;

		string head = Enum.GetName(typeof(SkinHeadType), player.Instance.model.skin.head) + "HeadIdle";
		rexHead.SetSprite(head);

		nameText.text = "Player "+(player.PlayerIndex+1);
		nameText.color = player.Instance.model.skin.MainColor;
		
		firstPlaceIcon.SetActive(isFirst);

		NumStars = PvPGameManager.GetMatchScore(player).value;
	}
}
