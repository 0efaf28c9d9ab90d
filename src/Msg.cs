/*
 * Event-name constants. The first three equal their reply class names, so they match what
 * OnMessage triggers; the last names itself.
 */
namespace ETHotfix
{
	// 服务器的回复以它的消息类名为事件名
	public static class Msg
	{
		public const string GetNewUserActivity = nameof(Actor_GetNewUserActivity);
		public const string GetNewUserActivityReward = nameof(Actor_GetNewUserActivityReward);
		public const string NewUserActivityCash = nameof(Actor_NewUserActivityCash);
		public const string C2C_UpdateNewUserActivityExp = nameof(C2C_UpdateNewUserActivityExp);
	}
}
