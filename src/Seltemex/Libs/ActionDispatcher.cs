namespace Seltemex.Libs
{
	/// <summary>
	/// Known only from its converter, which stores nothing of it; it holds no state.
	/// </summary>
	public class ActionDispatcher
	{
	}
}
