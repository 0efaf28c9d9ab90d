/*
 * Shows the new-user red-packet activity. On open it asks the server for activity data; the reply
 * handler sorts the goals into a list, feeds that list to the scroll view and refreshes the level,
 * experience bar and red-packet total. Each row builds its own goal text and either a claim button
 * or a go-to-finish button. Claiming sends a reward request, and a successful answer triggers a
 * fresh data request so the list redraws from the server's reply. A coroutine started with the
 * first reply counts the remaining activity time down once per second, and locally reported
 * experience is added to the last reply until the next one replaces it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SuperScrollView;
using BDFramework.DataListener;
using BDFramework.UFlux;

namespace ETHotfix
{
	/// <summary>
	/// 新手活动窗口
	/// </summary>
	[UI(42, "Windows/UFlux/NewUserActivity/Window_NewUserActivity")]
	public class Window_NewUserActivity : AWindow
	{
		[TransformPath("BtnClose")]
		public Button BtnClose;

		[TransformPath("GoCashButton")]
		public Button GoCashButton;

		[TransformPath("ScrollView")]
		public LoopListView2 LoopListView2;

		[TransformPath("Level/Lv")]
		public Text LevelText;

		[TransformPath("ExpBar")]
		public Slider ExpBarSlider;

		[TransformPath("ExpBar/Tips")]
		public Text ExpPercentText;

		[TransformPath("RedPacket/Text")]
		public Text RedPacketText;

		[TransformPath("ExpiredTime")]
		public Text ExpiredTimeText;

		[TransformPath("TipsBtn")]
		public Button TipsButton;

		/// <summary>
		/// Last server reply; null until the first one arrives, and both SetData and the local
		/// experience handler read it.
		/// </summary>
		private Actor_GetNewUserActivity NewUserActivityData;
		/// <summary>
		/// Rows shown by the scroll view, in the order built by the data handler; OnGetItemByIndex
		/// indexes into it.
		/// </summary>
		private List<NewUserActivityData> NewUserActivityDataList;
		/// <summary>
		/// Guards the one-time InitListView call and countdown start, so later replies only resize
		/// and redraw the list.
		/// </summary>
		private bool IsLoopListViewInit = false;
		/// <summary>
		/// Seconds left until the activity ends, set from each reply and decremented by
		/// OnExpireTimeShow.
		/// </summary>
		private long ExpiredTime = 0;


		public Window_NewUserActivity(string path) : base(path)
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

			//获取新手活动数据
			DataListenerTools.AddListener<Actor_GetNewUserActivity>(DataListenerComponent.Instance.ProtoDataListenerServer, Msg.GetNewUserActivity, (p) =>
			{
				NewUserActivityData = p;

				// Builds the display order in three passes: unclaimed login-day goals first, then
				// unclaimed level goals, then claimed ones; entries whose RedPacket is not
				// positive are left out.
				NewUserActivityDataList = new List<NewUserActivityData>();
				foreach (var data in NewUserActivityData.NewUserActivitys)
				{
					if (data.RedPacket > 0 && !data.IsGet && data.LoginDay > 0)
					{
						NewUserActivityDataList.Add(data);
					}
				}
				foreach (var data in NewUserActivityData.NewUserActivitys)
				{
					if (data.RedPacket > 0 && !data.IsGet && data.Level > 0)
					{
						NewUserActivityDataList.Add(data);
					}
				}
				foreach (var data in NewUserActivityData.NewUserActivitys)
				{
					if (data.RedPacket > 0 && data.IsGet)
					{
						NewUserActivityDataList.Add(data);
					}
				}

				// Server end time minus the local clock, in whole seconds; for example, an end 1.5
				// days away gives 129600. An end already past gives zero or less, and the
				// countdown loop then does not run.
				ExpiredTime = (long)(DateTime.Parse(NewUserActivityData.ExpiredTime) - DateTime.Now).TotalSeconds;

				if (!IsLoopListViewInit)
				{
					IsLoopListViewInit = true;
					LoopListView2.InitListView(NewUserActivityDataList.Count, OnGetItemByIndex);

					// Started only on the first reply; a later reply just resets ExpiredTime,
					// which the loop reads on its next tick while it is still running.
					IEnumeratorTool.StartCoroutine(OnExpireTimeShow());
				}
				else
                {
					// Sets the new list's count before redrawing, so a reply with a different
					// number of goals shows each of them.
					LoopListView2.SetListItemCount(NewUserActivityDataList.Count);
					LoopListView2.RefreshAllShownItem();
				}

				SetData();

			}, -1);


			//领取红包
			DataListenerTools.AddListener<Actor_GetNewUserActivityReward>(DataListenerComponent.Instance.ProtoDataListenerServer, Msg.GetNewUserActivityReward, (p) =>
			{
				// The server message is shown whether or not the claim succeeded; on Error 0 the
				// data is requested again so the list and totals include the claimed packet.
				FlyingComponent.Instance.ShowTips(p.Message);
				if(p.Error == 0)
                {
					SessionComponent.Instance.Session.Send(new Actor_GetNewUserActivity { });
				}			
			},-1);


			//提现
			DataListenerTools.AddListener<Actor_NewUserActivityCash>(DataListenerComponent.Instance.ProtoDataListenerServer, Msg.NewUserActivityCash, (p) =>
			{
				FlyingComponent.Instance.ShowTips(p.Message);
			}, -1);
			GoCashButton.onClick.AddListener(() =>
			{
				SessionComponent.Instance.Session.Send(new Actor_NewUserActivityCash { });
			});

			// 提示对话
			TipsButton.onClick.AddListener(() =>
			{
				//消息
				UIManager.Inst.ShowWindow(BDFramework.UI.WinEnum.Win_Popout, true, UILayer.Top);
				var uimsg = new UIMessageData(BDFramework.UI.WinMsg.CustomMessage,
					"1.通过游戏和击杀敌机可以获得经验值\n" +
					"2.使用的炮倍越高，获得经验值就越大\n" +
					"3.活动持续15天，超过时间将无法获得奖励\n" +
					"4.满1000可提现，提现后请等待审核，审核通过后48小时之内发放\n" +
					"5.发放账号为当前账号登录使用的微信账号\n" +
					"6.活动最终解释权归本游戏所有");
				// The popup window is shown first and then receives its text through this message.
				UIManager.Inst.SendMessage(BDFramework.UI.WinEnum.Win_Popout, uimsg);
			});


			//添加获得经验
			DataListenerTools.AddListener<object>(DataListenerComponent.Instance.CustomDataListenerServer, Msg.C2C_UpdateNewUserActivityExp, (p) =>
			{
				// Adds locally reported experience without waiting for the server; the next server
				// reply replaces this total, and before the first one there is none.
				if (NewUserActivityData == null)
				{
					return;
				}
				// (long)p unboxes the object, so the sender must post a boxed long.
				NewUserActivityData.Exp += (long)p;
				SetData();
			}, -1);


            //新手引导
            NoviceComponent.Instance.SetStepGameObjectAndAction(13, Transform.Find("NoviceGo").gameObject);
        }
		#endregion


		#region 数据处理

		/// <summary>
		/// Ticks once per second while ExpiredTime is positive; the label is first written only
		/// after the first second has passed.
		/// </summary>
		private IEnumerator OnExpireTimeShow()
        {
			while (ExpiredTime > 0)
			{
				yield return new WaitForSeconds(1);
				ExpiredTime--;
				// Splits the seconds into days, hours, minutes and seconds; for example, 90061
				// gives 1 day, 1 hour, 1 minute and 1 second.
				ExpiredTimeText.text = string.Format("活动倒计时：{0}天{1}时{2}分{3}秒",ExpiredTime / (3600 * 24), ExpiredTime % (3600 * 24) / 3600,ExpiredTime % (3600 * 24) % 3600 / 60, ExpiredTime % (3600 * 24) % 3600 % 60);
			}
		}

		/// <summary>
		/// Item provider for the scroll view; it returns null outside the list's range. Each call
		/// takes an item from the ItemPrefab template and rewrites every text, visibility and click
		/// listener, so an item carries no state from an earlier row.
		/// </summary>
		private LoopListViewItem2 OnGetItemByIndex(LoopListView2 listView, int index)
		{
			if (index < 0 || index >= NewUserActivityDataList.Count)
			{
				return null;
			}

			NewUserActivityData nuad = NewUserActivityDataList[index];

			LoopListViewItem2 item = listView.NewListViewItem("ItemPrefab");
			// Target that the row's progress is compared with; it stays 0 when neither Level nor
			// LoginDay is positive.
			int cmpValue = 0;
			if (nuad.Level > 0)
			{
				// Progress is capped at the target; for example, CurrentValue 7 with Level 5 reads
				// ( 5 / 5 ).
				item.transform.Find("Description").GetComponent<Text>().text = "等级达到Lv" + nuad.Level.ToString() + 
					" ( " + (nuad.CurrentValue >= nuad.Level ? nuad.Level : nuad.CurrentValue).ToString() + " / " + nuad.Level.ToString() + " )";
				cmpValue = nuad.Level;
				item.transform.Find("LoginBg").gameObject.SetActive(false);
			}
			// Checked after Level, so for a row with both set, the login-day text and target win.
			if (nuad.LoginDay > 0)
			{
				item.transform.Find("Description").GetComponent<Text>().text = "累积登陆" + nuad.LoginDay.ToString() + "天" + 
					" ( " + (nuad.CurrentValue >= nuad.LoginDay ? nuad.LoginDay :nuad.CurrentValue).ToString() + " / " + nuad.LoginDay.ToString() + " )";
				cmpValue = nuad.LoginDay;
				item.transform.Find("LoginBg").gameObject.SetActive(true);
			}
			item.transform.Find("Title").GetComponent<Text>().text = nuad.RedPacket.ToString() + "元红包";
			item.transform.Find("HasGet").gameObject.SetActive(nuad.IsGet);
			// Unclaimed rows show exactly one button: claim once CurrentValue reaches the target,
			// otherwise go-to-finish. Claimed rows show neither button, only the HasGet marker.
			if (!nuad.IsGet)
            {
				item.transform.Find("BtnGotoFinish").gameObject.SetActive(nuad.CurrentValue < cmpValue);
				item.transform.Find("BtnGet").gameObject.SetActive(nuad.CurrentValue >= cmpValue);
			}
            else
            {
				item.transform.Find("BtnGotoFinish").gameObject.SetActive(false);
				item.transform.Find("BtnGet").gameObject.SetActive(false);
			}	
			item.transform.Find("Reward/Image/Text").GetComponent<Text>().text = nuad.RedPacket.ToString();


			//前往完成
			item.transform.Find("BtnGotoFinish").GetComponent<Button>().onClick.RemoveAllListeners();
			// Listeners are cleared first because an item may be handed out again for another row;
			// the lambda captures this row's nuad.
			item.transform.Find("BtnGotoFinish").GetComponent<Button>().onClick.AddListener(() =>
			{
				if (nuad.LoginDay > 0)
				{
					FlyingComponent.Instance.ShowTips("记得每天登陆就可以领取海量红包哦");
					return;
				}
				if (nuad.Level > 0)
				{
					// Outside the map view, the window closes, requests map type 2 and navigates
					// there; already on the map, it only shows a hint.
					if (!BDFramework.Mgr.ManagerBase<BDFramework.ScreenView.ScreenViewManager, BDFramework.ScreenView.ScreenViewAttribute>.Inst.MainLayer.CheckCurrentView(global::Game.ScreenViewEnum.Map))
					{
                        Close();
						SessionComponent.Instance.Session.Send(new Actor_StartMapRefresh { MapType = 2 });
						MapHelper.CurrentMapId = 2;
						BDFramework.Mgr.ManagerBase<BDFramework.ScreenView.ScreenViewManager, BDFramework.ScreenView.ScreenViewAttribute>.Inst.MainLayer.BeginNavTo(global::Game.ScreenViewEnum.Map);
						return;
					}
					FlyingComponent.Instance.ShowTips("击落敌机就可以升级哦！");
				}
					
			});

			//领取
			item.transform.Find("BtnGet").GetComponent<Button>().onClick.RemoveAllListeners();
			item.transform.Find("BtnGet").GetComponent<Button>().onClick.AddListener(() =>
			{
				// The reward is identified by the row's Level and LoginDay values; the answer
				// arrives in the reward handler registered in Init.
				SessionComponent.Instance.Session.Send(new Actor_GetNewUserActivityReward { Level = nuad.Level, LoginDay = nuad.LoginDay});
			});

			return item;
		}



		/// <summary>
		/// 显示界面数据
		/// </summary>
		private void SetData()
		{
			LevelText.text = NewUserActivityData.Level.ToString();

			// The bar uses the Exp of the goal whose Level equals the current level plus one, so
			// level 3 looks for the level-4 goal. With no such goal, the bar and percent keep
			// their previous values.
			int nextLevel = NewUserActivityData.Level + 1;
			NewUserActivityData data = null;
			foreach (var item in NewUserActivityData.NewUserActivitys)
			{
				if(item.Level == nextLevel)
                {
					data = item;
					break;
				}
			}

			if(data != null)
            {
				ExpBarSlider.value = (float)NewUserActivityData.Exp / data.Exp;
				// Integer percent, rounded down; for example, Exp 250 of 1000 gives 25%.
				ExpPercentText.text = (NewUserActivityData.Exp * 100 / data.Exp).ToString() + "%";
			}
			
			// Shown against a fixed 1000, the cash-out threshold stated in the tips text.
			RedPacketText.text = NewUserActivityData.RedPacket.ToString() + " / 1000";
		}






		#endregion


		#region 系统

		public override void Open()
		{
			base.Open();

			// Each open requests fresh data; the reply handler registered in Init then fills the
			// window.
			SessionComponent.Instance.Session.Send(new Actor_GetNewUserActivity { });

			NoviceComponent.Instance.ShowNoviceStep(13);
		}
		#endregion

	}

}
