/*
 * The four directions Up, Down, Left and Right, with underlying values 0 to 3 in that order.
 */
namespace Seltemex.Libs
{
	public enum Direction
	{
		Up,
		Down,
		Left,
		Right
	}
}
