/*
 * Fills one race result row: the head uses the player's material on an unshared copy, the sprite
 * name is the skin's head enum name plus "HeadIdle", and the time shows minutes, seconds and
 * hundredths.
 */
using System;
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using TMPro;

public class NGUI_PvPRaceResults_Renderer : GameBehavior
{
	public tk2dSprite rexHead;
	public TextMeshPro nameText;
	public TextMeshPro timeText;
	
	public void SetPlayer(PlayerScript player, float time) {
		rexHead.disableSharedMaterials = true;
		rexHead.GetComponent<Renderer>().material = player.material;

		string head = Enum.GetName(typeof(SkinHeadType), player.model.skin.head) + "HeadIdle";
		rexHead.SetSprite(head);

		nameText.text = "Player "+(player.PlayerIndex+1);
		nameText.color = player.model.skin.MainColor;
		
		timeText.text = GameUtils.FormatTime(time, "mm:ss.ff");
	}

}
