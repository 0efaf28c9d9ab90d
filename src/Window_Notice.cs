/*
 * Shows the system notice window. Two toggles switch between the update-notice and activity
 * panels, and a coroutine downloads the notice text over HTTP and writes it into the update panel,
 * or writes a failure message if the request fails. The download runs on Init and again on every
 * Open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using BDFramework.UFlux;

namespace ETHotfix
{
	/// <summary>
	/// 系统公告窗口
	/// </summary>
	[UI(35, "Windows/UFlux/Notice/Window_Notice")]
	public class Window_Notice : AWindow
	{
		[TransformPath("BtnClose")]
		public Button BtnClose;

		[TransformPath("Menu/Notice")]
		public Toggle BtnNotice;

		[TransformPath("Menu/Activity")]
		public Toggle BtnActivity;

		[TransformPath("UpdateScrollView")]
		public Transform UpdateNotice;

		[TransformPath("ActivityScrollView")]
		public Transform ActivityNotice;

		private string mNoticeUrl = "http://oss.gamehost.example/update/happyplane_main/notice.txt";

		private string NoticeMessage = "";

		public Window_Notice(string path) : base(path)
		{

		}

		#region
		

		public override void Init()
		{
			base.Init();
			BtnClose.onClick.AddListener(() =>
			{
				// Switches the panels back to the update notice if the activity tab was selected,
				// so the window reopens on it.
				BtnNotice.isOn = true;
				Close();
			});

			BtnNotice.onValueChanged.AddListener((b) =>
			{
				// Only the toggle turning on acts; the one turning off is ignored, so the panels
				// switch once per change.
				if(b)
				{
					UpdateNotice.gameObject.SetActive(true);
					ActivityNotice.gameObject.SetActive(false);
				}
			});

			BtnActivity.onValueChanged.AddListener((b) =>
			{
				if (b)
				{
					UpdateNotice.gameObject.SetActive(false);
					ActivityNotice.gameObject.SetActive(true);
				}
			});

			IEnumeratorTool.StartCoroutine(OnGetNoticeMessage());
		}

		private IEnumerator OnGetNoticeMessage()
		{
			UnityWebRequest webRequest = UnityWebRequest.Get(mNoticeUrl);
			// Resumes when the request finishes; the label is written only after that.
			yield return webRequest.SendWebRequest();
			if (webRequest.isHttpError || webRequest.isNetworkError)
			{
				Debug.Log(webRequest.error);
				NoticeMessage = "公告获取失败！";
			}
			else
			{
				Debug.Log(webRequest.downloadHandler.text);
				NoticeMessage = webRequest.downloadHandler.text;
			}
			// Disposed before the label is set; the text has already been copied into
			// NoticeMessage.
			webRequest.Dispose();
			UpdateNotice.Find("Viewport/Text").GetComponent<Text>().text = NoticeMessage;
		}
		#endregion


		#region 系统

		public override void Open()
		{
			base.Open();

			IEnumeratorTool.StartCoroutine(OnGetNoticeMessage());
		}
		#endregion

	}
}
