// The host, doing the engine's part: connects the Session to the server stand-in with the data
// file, then runs a command a line, and a frame after each.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using BDFramework.UFlux;
using BDFramework.UI;
using ETHotfix;

public static class Host
{
	private static readonly Stopwatch Clock = Stopwatch.StartNew();

	public static void Main(string[] args)
	{
		// args[0] is the path of the player JSON that GameServer deserializes. The session must be
		// connected before any command sends a message.
		Connect(File.ReadAllText(args[0]));
		for (string line; (line = Console.ReadLine()) != null;)
		{
			Run(line);
		}
	}

	public static void Connect(string json)
	{
		SessionComponent.Instance.Session = new Session(new GameServer(json));
	}

	public static void Run(string line)
	{
		// A count of 2 keeps everything after the first space as one argument, so "click
		// Bottom/Window_Notice/BtnClose" gives "click" and the whole path. An empty or unknown
		// command matches no case and only runs a frame, which is how the tests step time with
		// Run("").
		var words = line.Split(' ', 2);
		switch (words[0])
		{
			case "open":
				UIManager.Inst.ShowWindow(Enum.Parse<WinEnum>(words[1]));
				break;
			case "click":
				var target = Find(words[1]);
				// A target that has a Toggle is switched on instead of clicked. That fires
				// onValueChanged and turns off its sibling toggles. Setting a toggle that is
				// already on does nothing.
				if (target.components.OfType<Toggle>().FirstOrDefault() is Toggle toggle)
				{
					toggle.isOn = true;
				}
				else
				{
					target.GetComponent<Button>().onClick.Invoke();
				}
				break;
			case "exp":
				// Posts a client-side event with a long payload, the same path the game uses for
				// battle experience.
				DataListenerComponent.Instance.CustomDataListenerServer.TriggerEvent(Msg.C2C_UpdateNewUserActivityExp, long.Parse(words[1]));
				break;
			case "wait":
				// A frame runs after each 20 ms sleep, so coroutines that wait on WaitForSeconds
				// or on a web request keep advancing for the given number of real seconds.
				for (var waited = Stopwatch.StartNew(); waited.Elapsed.TotalSeconds < double.Parse(words[1]); Frame())
				{
					Thread.Sleep(20);
				}
				break;
			case "screen":
				Screen().ForEach(Console.WriteLine);
				break;
		}
		// Every command ends with one frame, so a coroutine it started reaches its next yield.
		Frame();
	}

	private static void Frame()
	{
		// The clock's elapsed time since the previous frame becomes the frame's delta. Restarting
		// the clock keeps these deltas from overlapping.
		IEnumeratorTool.Update(Clock.Elapsed.TotalSeconds);
		Clock.Restart();
	}

	public static GameObject Find(string path)
	{
		var names = path.Split('/', 2);
		// The first segment picks a root by name and the rest goes to Transform.Find. So the path
		// needs at least one '/', and First throws if no root has that name.
		return Transform.Roots.First(r => r.gameObject.name == names[0]).Find(names[1]).gameObject;
	}

	public static List<string> Screen() => Transform.Roots.SelectMany(r => Rows(r, r.gameObject.name)).ToList();

	private static IEnumerable<string> Rows(Transform transform, string path)
	{
		// A row is the path followed by the value of each shown component, separated by spaces.
		// Newlines are escaped, so a Text holding "a\nb" under root Top prints as the single line
		// "Top a\nb".
		var row = string.Join(" ", transform.gameObject.components.Select(Value).Where(v => v != null).Prepend(path)).Replace("\n", "\\n");
		// An inactive object yields no row of its own and none for its subtree. The tests rely on
		// this to treat a missing row as hidden.
		return transform.gameObject.activeSelf ? transform.children.SelectMany(c => Rows(c, path + "/" + c.gameObject.name)).Prepend(row) : [];
	}

	private static string Value(Component component) => component switch
	{
		Text text => text.text,
		Slider slider => slider.value.ToString(),
		Toggle toggle => toggle.isOn.ToString(),
		Button => "button",
		_ => null,
	};
}
