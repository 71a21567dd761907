namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The languages of the text tables; each has Resources/Languages/&lt;code&gt;.txt.
	/// </summary>
	public enum LanguageCode
	{
		EN,
		DE,
		FR,
		IT,
		RU,
		ES,
		KO,
		JA
	}
}
