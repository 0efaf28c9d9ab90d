// Stand-in for the game's server: holds one player's activity, from JSON shaped like
// Actor_GetNewUserActivity (player.json is a sample), and answers the windows' messages.
using System;
using System.Text.Json;

namespace ETHotfix
{
	public class GameServer(string json)
	{
		private static readonly JsonSerializerOptions Options = new() { IncludeFields = true };

		private readonly Actor_GetNewUserActivity Player = JsonSerializer.Deserialize<Actor_GetNewUserActivity>(json, Options);

		public object Handle(object message)
		{
			Console.WriteLine("[server] " + message.GetType().Name + " " + JsonSerializer.Serialize(message, Options));
			switch (message)
			{
				case Actor_GetNewUserActivity:
					return JsonSerializer.Deserialize<Actor_GetNewUserActivity>(JsonSerializer.Serialize(Player, Options), Options);
				case Actor_GetNewUserActivityReward request:
					var goal = Player.NewUserActivitys.Find(d => d.Level == request.Level && d.LoginDay == request.LoginDay);
					var refusal = goal == null ? "没有这个奖励" : goal.IsGet ? "奖励已经领取过了" : goal.CurrentValue < (goal.LoginDay > 0 ? goal.LoginDay : goal.Level) ? "还没有达成目标" : null;
					if (refusal != null)
					{
						return new Actor_GetNewUserActivityReward { Error = 1, Message = refusal };
					}
					goal.IsGet = true;
					Player.RedPacket += goal.RedPacket;
					return new Actor_GetNewUserActivityReward { Message = "领取成功，获得" + goal.RedPacket + "元红包" };
				case Actor_NewUserActivityCash:
					return new Actor_NewUserActivityCash { Message = Player.RedPacket >= 1000 ? "提现申请已提交，请等待审核" : "满1000才可以提现" };
			}
			return null;
		}
	}
}
