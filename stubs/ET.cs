// Stand-in for the ET session: Send hands the message to the server stand-in, and its reply to the
// client's receive path.
namespace ETHotfix
{
	public class SessionComponent
	{
		public static SessionComponent Instance { get; } = new();

		public Session Session;
	}

	public class Session(GameServer server)
	{
		public void Send(object message)
		{
			var reply = server.Handle(message);
			if (reply != null)
			{
				DataListenerComponent.Instance.OnMessage(reply);
			}
		}
	}
}
