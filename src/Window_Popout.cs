/*
 * A popout whose Content text is set by a CustomMessage message and which hides itself when
 * BtnClose is clicked. Its constructor fills both fields from their TransformPath children before
 * Init adds the click listener.
 */
using UnityEngine.UI;
using BDFramework.UFlux;

namespace ETHotfix
{
	/// <summary>
	/// 消息弹窗
	/// </summary>
	[UI(1, "Windows/UFlux/Popout/Window_Popout")]
	public class Window_Popout : AWindow
	{
		[TransformPath("BtnClose")]
		public Button BtnClose;

		[TransformPath("Content")]
		public Text Content;

		public Window_Popout(string path) : base(path)
		{

		}

		#region 事件

		public override void Init()
		{
			base.Init();

			BtnClose.onClick.AddListener(() =>
			{
				Close();
			});
		}

		public override void OnMessage(UIMessageData msg)
		{
			if (msg.Name == BDFramework.UI.WinMsg.CustomMessage)
			{
				Content.text = (string)msg.Data;
			}
		}
		#endregion

	}
}
