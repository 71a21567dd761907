using UnityEngine;
using Seltemex.JumpJetRex;
using Seltemex.Libs;



/// <summary>
/// Shown when all players are dead. Offers a full level restart or a return to the checkpoint.
/// </summary>
public class RestartPromptScript : GuiBehavior {
	
	public SimpleTouchControl restartButton;
	public SimpleTouchControl checkpointButton;
	
	

	void OnEnable(){
		// Removed before they are added, so each button keeps one handler however often the
		// prompt is enabled.
		restartButton.TouchEnded -= OnRestartClicked;
		restartButton.TouchEnded += OnRestartClicked;
		checkpointButton.TouchEnded -= OnCheckpointClicked;
		checkpointButton.TouchEnded += OnCheckpointClicked;
	}
	
	void OnCheckpointClicked () {
		GameManager.instance.OnPlayerDeathAnimationCompleted(null);
	}
	
	void OnRestartClicked () {
		GameManager.instance.api.RestartLevel();
	}
	
	void Update () {
		
	}
}
