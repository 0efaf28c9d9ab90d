/*
 * Holds two event services: one for server replies, where OnMessage uses each reply's class name
 * as the event, and one for client-internal events.
 */
using BDFramework.DataListener;

namespace ETHotfix
{
	public class DataListenerComponent
	{
		public static DataListenerComponent Instance { get; set; } = new();

		//服务器的回复
		public DataListenerService ProtoDataListenerServer = new();

		//客户端内部的事件
		public DataListenerService CustomDataListenerServer = new();

		public void OnMessage(object message)
		{
			ProtoDataListenerServer.TriggerEvent(message.GetType().Name, message);
		}
	}
}
