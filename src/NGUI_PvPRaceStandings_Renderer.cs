/*
 * One standings row whose two counters tween together after the same delay. TotalPoints counts up
 * from the starting total while NewPoints counts down to zero, taking 0.1 seconds per new point.
 * The properties rewrite their labels on every set, so the tweens update the text through them.
 * tweenComplete is dispatched when the NewPoints tween finishes.
 */
using System;
using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using TMPro;
using DG.Tweening;

public class NGUI_PvPRaceStandings_Renderer : GameBehavior
{
	public tk2dSprite rexHead;
	
	[HideInInspector]
	public PlayerScript player;
	public TextMeshPro nameText;
	public TextMeshPro totalPointsText;
	public TextMeshPro newPointsText;
	public GameObject firstPlaceIcon;
	public TextMeshPro timeText;
	

	public Action tweenComplete;
	
	int totalPoints;
	int newPoints;
	
	//Points vars
	public int TotalPoints {
		get { return totalPoints; }
		set
		{
			totalPoints = value;
			totalPointsText.text = value + "";
		}
	}
	public int NewPoints {
	 	get { return newPoints; }
		set
		{
			newPoints = value;
			// Zero shows nothing, so "(+3)" disappears once the countdown reaches zero.
			newPointsText.text = value == 0 ? string.Empty : "(+"+value+")"; 
		}
	}
	
	public void SetData(PlayerScript player, int startPoints, int newPoints, float totalTime, float delay=1) {
		this.player = player;
		
		rexHead.disableSharedMaterials = true;
		rexHead.GetComponent<Renderer>().material = player.material;

		string head = Enum.GetName(typeof(SkinHeadType), player.model.skin.head) + "HeadIdle";
		rexHead.SetSprite(head);

		nameText.text = "Player "+(player.PlayerIndex+1) +" . . . . . . . .";
		
		newPointsText.color = totalPointsText.color = nameText.color = player.model.skin.MainColor;;
		
		TotalPoints = startPoints;
		NewPoints = newPoints;

		timeText.text = "Total Time: "+GameUtils.FormatTime(totalTime, "mm:ss.ff");

		// For example, 3 new points give a 0.3-second count, and 0 new points give a zero-length
		// tween.
		var duration = newPoints *0.1f;
		
		DOTween.To(()=>TotalPoints, p=>TotalPoints = p, startPoints+newPoints, duration)
			.SetDelay(delay);
		
		DOTween.To(()=>NewPoints, p=> NewPoints = p, 0, duration)
			.SetDelay(delay)
			.OnComplete(()=>
			{
				Dispatch(tweenComplete);
			});
		
	
		// The icon is cleared on every SetData; the standings screen sets it afterwards for the
		// leader.
		IsFirstPlace(false);
	}
	
	public void IsFirstPlace(bool value) {
		firstPlaceIcon.SetActive(value);
	}
}
