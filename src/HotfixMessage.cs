/*
 * Messages exchanged with the server, all as public fields: the activity with its goals, a reward
 * claim answered with Error and Message, a cash-out reply and a map refresh request.
 */
using System.Collections.Generic;

namespace ETHotfix
{
	// 新手活动
	public class Actor_GetNewUserActivity
	{
		public int Level;
		public long Exp;
		public int RedPacket;
		public string ExpiredTime;
		public List<NewUserActivityData> NewUserActivitys;
	}

	public class NewUserActivityData
	{
		public int Level;
		public int LoginDay;
		public int RedPacket;
		public long Exp;
		public int CurrentValue;
		public bool IsGet;
	}

	// 领取红包
	public class Actor_GetNewUserActivityReward
	{
		public int Level;
		public int LoginDay;
		public int Error;
		public string Message;
	}

	// 提现
	public class Actor_NewUserActivityCash
	{
		public string Message;
	}

	public class Actor_StartMapRefresh
	{
		public int MapType;
	}
}
