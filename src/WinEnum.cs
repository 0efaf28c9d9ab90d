/*
 * Window ids, plus the message name whose data a popout shows as its text.
 */
namespace BDFramework.UI
{
	//窗口，与窗口的 [UI] 编号相同
	public enum WinEnum
	{
		Win_Popout = 1,
		Win_Notice = 35,
		Win_NewUserActivity = 42,
	}

	public static class WinMsg
	{
		public const string CustomMessage = nameof(CustomMessage);
	}
}
