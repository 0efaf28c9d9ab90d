/*
 * Keeps the current map id in one shared static field.
 */
namespace ETHotfix
{
	public static class MapHelper
	{
		public static int CurrentMapId;
	}
}
