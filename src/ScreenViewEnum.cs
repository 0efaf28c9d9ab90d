/*
 * Lists the screen views; Map is the only one.
 */
namespace Game
{
	public enum ScreenViewEnum
	{
		Map,
	}
}
