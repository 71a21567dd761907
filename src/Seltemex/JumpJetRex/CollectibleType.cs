namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The treasures and toys found in levels and shown in Rex's room.
	/// </summary>
	public enum CollectibleType
	{
		DinoEgg,
		DinoLamp,
		Bookshelf,
		TopHat,
		JurassicStaff,
		BaconPoster,
		RatcoonPoster,
		TFPoster
	}
}
