/*
 * Drives the windows through Host as a user would and checks the rows that Host.Screen prints.
 * Start resets the shared singletons and the root list, captures console output, connects a fresh
 * server with the sample player and opens a window, so each test starts from the same state. The
 * notice tests answer HTTP through a local listener that acts as the proxy. They poll with Until
 * because the download finishes on another thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BDFramework.ScreenView;
using BDFramework.UFlux;
using ETHotfix;
using UnityEngine;
using Xunit;

public class WindowTests
{
	private const string W = "Bottom/Window_NewUserActivity";
	/// <summary>
	/// List items are named by their index, so L + "0/..." is the first goal shown.
	/// </summary>
	private const string L = W + "/ScrollView/";
	private const string N = "Bottom/Window_Notice";
	/// <summary>
	/// The trailing space separates the path from the Text's value in a row.
	/// </summary>
	private const string NoticeText = N + "/UpdateScrollView/Viewport/Text ";
	private static readonly string Sample = File.ReadAllText("../../../../stubs/player.json");
	/// <summary>
	/// The body is static and is read by the proxy thread on each connection, so assigning it
	/// changes what the next request receives.
	/// </summary>
	private static string body;
	private StringWriter log;

	// The notice goes through a proxy on a closed port unless a test serves it.
	public WindowTests()
	{
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
	}

	private void Start(string window = "Win_NewUserActivity", string data = null)
	{
		// The roots must be cleared before the new FlyingComponent, because its tip object becomes
		// a root when it is made.
		Transform.Roots.Clear();
		UIManager.Inst = new();
		ScreenViewManager.Inst = new();
		DataListenerComponent.Instance = new();
		FlyingComponent.Instance = new();
		// The log captures everything written to Console, including the server's "[server]" lines.
		Console.SetOut(log = new StringWriter());
		Host.Connect(data ?? Sample);
		Host.Run("open " + window);
	}

	private static void Click(string path) => Host.Run("click " + path);

	/// <summary>
	/// Rows are compared whole, so a bare path such as W matches only that object's own row. Hiding
	/// it means the object is inactive or absent.
	/// </summary>
	private static void Shown(params string[] rows) => Assert.All(rows, r => Assert.Contains(r, Host.Screen()));

	private static void Hidden(params string[] rows) => Assert.All(rows, r => Assert.DoesNotContain(r, Host.Screen()));

	private static void Until(string row)
	{
		// Polls up to 500 times at 10 ms, about five seconds. A frame runs each time so the
		// waiting coroutine can resume; the final Shown reports a timeout as a failure.
		for (var i = 0; i < 500 && !Host.Screen().Contains(row); i++)
		{
			Task.Delay(10).Wait();
			Host.Run("");
		}
		Shown(row);
	}

	private static void Proxy(string status)
	{
		// Port 0 lets the system pick a free port. The listener's endpoint then becomes the
		// default proxy for HttpClient.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Task.Run(() =>
		{
			while (true)
			{
				using var stream = listener.AcceptTcpClient().GetStream();
				stream.Read(new byte[4096]);
				// Every request gets the same status and the current body. With Connection: close
				// and no Content-Length, the body ends when the stream closes.
				stream.Write(Encoding.UTF8.GetBytes($"HTTP/1.1 {status}\r\nConnection: close\r\n\r\n{body}"));
			}
		});
		HttpClient.DefaultProxy = new WebProxy("http://" + listener.LocalEndpoint);
	}

	[Fact]
	public void OpenShowsHeaderAndGoalsInOrder()
	{
		Start();
		Shown(W + "/Level/Lv 3", W + "/ExpBar 0.25", W + "/ExpBar/Tips 25%", W + "/RedPacket/Text 998 / 1000", L + "0/Description 累积登陆2天 ( 2 / 2 )", L + "0/LoginBg", L + "0/BtnGet button",
			L + "0/Reward/Image/Text 2", L + "1/BtnGotoFinish button", L + "2/Title 3元红包", L + "3/Description 等级达到Lv5 ( 3 / 5 )", L + "4/HasGet");
		// No item 5 means no sixth goal is listed.
		Hidden(L + "0/BtnGotoFinish", L + "2/LoginBg", L + "4/BtnGet", L + "5");
	}

	[Fact]
	public void CountdownTicksEachSecondUnlessExpired()
	{
		// 90062.5 seconds is 86400 + 3600 + 60 + 2.5, that is 1 day, 1 hour, 1 minute and 2.5
		// seconds. -5 gives an expiry already past, which should leave the countdown text empty.
		foreach (var (seconds, row) in new[] { (90062.5, "/ExpiredTime 活动倒计时：1天1时1分1秒"), (-5, "/ExpiredTime") })
		{
			Start(data: Sample.Replace("2030-01-01 00:00:00", DateTime.Now.AddSeconds(seconds).ToString("O")));
			// Advances the coroutine clock by one second, so a routine waiting a second or less
			// resumes.
			IEnumeratorTool.Update(1);
			Shown(W + row);
		}
	}

	[Fact]
	public void ClaimMovesGoalToEndAndRefusalChangesNothing()
	{
		Start();
		var get = Host.Find(L + "0/BtnGet").GetComponent<UnityEngine.UI.Button>();
		get.onClick.Invoke();
		// The server adds the goal's 2 red packets to the sample's 998, giving 1000.
		Shown(L + "4/Title 2元红包", L + "4/HasGet", W + "/RedPacket/Text 1000 / 1000", "FlyingTips 领取成功，获得2元红包");
		// Skip(1) drops the first root's row, the FlyingTips row. FlyingTips becomes a root before
		// the Bottom layer, and its text changes on the second claim.
		var before = Host.Screen().Skip(1);
		get.onClick.Invoke();
		Shown("FlyingTips 奖励已经领取过了");
		Assert.Equal(before, Host.Screen().Skip(1));
	}

	[Fact]
	public void GotoFinishHintsOrGoesToTheMap()
	{
		Start();
		Click(L + "1/BtnGotoFinish");
		Shown("FlyingTips 记得每天登陆就可以领取海量红包哦");
		Click(L + "3/BtnGotoFinish");
		Hidden(W);
		// The server logs each request as its class name followed by its JSON.
		Assert.Contains("Actor_StartMapRefresh {\"MapType\":2}", log.ToString());
		Assert.Equal(2, MapHelper.CurrentMapId);
		Host.Run("open Win_NewUserActivity");
		Click(L + "3/BtnGotoFinish");
		Shown(W, "FlyingTips 击落敌机就可以升级哦！");
	}

	[Fact]
	public void CashOutShowsTheServersMessage()
	{
		Start();
		Click(W + "/GoCashButton");
		// The sample's 998 red packets are below the server's 1000 threshold, so the server
		// refuses the cash-out.
		Shown("FlyingTips 满1000才可以提现");
	}

	[Fact]
	public void BattleExpRaisesTheBar()
	{
		Start();
		new Window_NewUserActivity("").Init();
		Host.Run("exp 250");
		Shown(W + "/ExpBar 0.5", W + "/ExpBar/Tips 50%");
	}

	[Fact]
	public void CloseHidesAndReopenListsTheNewReply()
	{
		Start();
		Click(W + "/BtnClose");
		Hidden(W);
		// The Replace adds a goal with LoginDay 3 and 4 red packets before the list's closing
		// bracket. A new server means the reopened window gets a new reply.
		Host.Connect(Sample.Replace("]}", ",{\"LoginDay\":3,\"RedPacket\":4}]}"));
		Host.Run("open Win_NewUserActivity");
		Shown(L + "2/Title 4元红包", L + "5/Title 1元红包");
	}

	[Fact]
	public void NoviceGuideShowsOnEachOpen()
	{
		Start();
		// The guide object is switched off first, so it showing again proves that opening
		// re-activates it.
		Host.Find(W + "/NoviceGo").SetActive(false);
		Click(W + "/BtnClose");
		Host.Run("open Win_NewUserActivity");
		Shown(W + "/NoviceGo");
	}

	[Fact]
	public void TipsButtonShowsTheRulesInAPopout()
	{
		Start();
		Click(W + "/TipsBtn");
		// Escaped newlines let "\n6." find a sixth rule that starts a new line.
		Assert.Contains(Host.Screen(), r => r.StartsWith("Top/Window_Popout/Content 1.通过游戏") && r.Contains("\\n6."));
		Click("Top/Window_Popout/BtnClose");
		Hidden("Top/Window_Popout");
	}

	[Fact]
	public void NoticeShowsTheServedFileOnEachOpen()
	{
		// The proxy must be set before Start, because the request goes out when the window opens.
		Proxy("200 OK");
		body = "新版本";
		Start("Win_Notice");
		Until(NoticeText + body);
		// The body is changed before the reopen, so the second Until passes only if opening
		// fetches again.
		body = "活动";
		Click(N + "/BtnClose");
		Host.Run("open Win_Notice");
		Until(NoticeText + body);
	}

	[Fact]
	public void NoticeShowsFailureWithNoServerOrHttpError()
	{
		// The first open meets the closed-port proxy, a network error; the second gets a 404, an
		// HTTP error. Both must show the same failure text.
		Start("Win_Notice");
		Until(NoticeText + "公告获取失败！");
		Proxy("404 Not Found");
		Start("Win_Notice");
		Until(NoticeText + "公告获取失败！");
	}

	[Fact]
	public void NoticeTabsSwitchPanels()
	{
		Start("Win_Notice");
		// The menu tabs are toggles, so clicking one switches it on and turns off the other tabs
		// under Menu.
		Click(N + "/Menu/Activity");
		Hidden(N + "/UpdateScrollView");
		Click(N + "/Menu/Notice");
		Shown(N + "/UpdateScrollView");
		Hidden(N + "/ActivityScrollView");
	}

	[Fact]
	public void NoticeCloseGoesBackToTheUpdateTab()
	{
		Start("Win_Notice");
		Click(N + "/Menu/Activity");
		Click(N + "/BtnClose");
		Hidden(N);
		Host.Run("open Win_Notice");
		Shown(N + "/UpdateScrollView");
		Hidden(N + "/ActivityScrollView");
	}
}
