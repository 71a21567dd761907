/// <summary>
/// What has been completed in any save slot; the trophy shelf shows it.
/// </summary>
public class GlobalGameProgress
{
	public bool hasCompletedAdventure;
	public bool hasCompletedRageQuitRex;
	public bool hasCompletedSpeedRun;
}
