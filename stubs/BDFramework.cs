// Stand-in for BDFramework: UFlux windows and UIManager, data listeners, ManagerBase, the screen
// views' main layer, and IEnumeratorTool, which runs coroutines on the host's frame clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using BDFramework.Mgr;

namespace BDFramework.Mgr
{
	public class ManagerBase<T, TAttribute> where T : new() where TAttribute : Attribute
	{
		public static T Inst { get; set; } = new T();
	}
}

namespace BDFramework.ScreenView
{
	public class ScreenViewAttribute : Attribute
	{
	}

	public class ScreenViewManager : ManagerBase<ScreenViewManager, ScreenViewAttribute>
	{
		public ScreenViewLayer MainLayer { get; } = new();
	}

	// The views are the game's play, not this code: navigating only records the view.
	public class ScreenViewLayer
	{
		private object currentView;

		public bool CheckCurrentView(object view) => Equals(currentView, view);

		public void BeginNavTo(object view)
		{
			currentView = view;
			Debug.Log("BeginNavTo " + view);
		}
	}
}

namespace BDFramework.DataListener
{
	public class DataListenerService
	{
		private readonly Dictionary<string, Action<object>> listeners = new();

		public void AddListener(string name, Action<object> callback) => listeners[name] = listeners.GetValueOrDefault(name) + callback;

		public void TriggerEvent(string name, object value) => listeners.GetValueOrDefault(name)?.Invoke(value);
	}

	public static class DataListenerTools
	{
		// Calls back triggerNum times; -1 is every time.
		public static void AddListener<T>(DataListenerService service, string name, Action<T> callback, int triggerNum)
		{
			service.AddListener(name, value =>
			{
				if (triggerNum < 0 || triggerNum-- > 0)
				{
					callback((T)value);
				}
			});
		}
	}
}

namespace BDFramework.UFlux
{
	public enum UILayer
	{
		Bottom,
		Top,
	}

	public class UIAttribute(int index, string resourcePath) : Attribute
	{
		public readonly int Index = index;
		public readonly string ResourcePath = resourcePath;
	}

	public class TransformPathAttribute(string path) : Attribute
	{
		public readonly string Path = path;
	}

	public record UIMessageData(string Name, object Data);

	public class AWindow
	{
		public Transform Transform { get; }

		public AWindow(string path)
		{
			Transform = new GameObject(path.Substring(path.LastIndexOf('/') + 1)).transform;
			foreach (var field in GetType().GetFields())
			{
				var attribute = field.GetCustomAttribute<TransformPathAttribute>();
				if (attribute != null)
				{
					field.SetValue(this, Transform.Find(attribute.Path).gameObject.GetComponent(field.FieldType));
				}
			}
		}

		public virtual void Init()
		{
		}

		public virtual void Open() => Transform.gameObject.SetActive(true);

		public virtual void Close() => Transform.gameObject.SetActive(false);

		public virtual void OnMessage(UIMessageData msg)
		{
		}
	}

	public class UIManager : ManagerBase<UIManager, UIAttribute>
	{
		private readonly Dictionary<int, AWindow> windows = new();

		public void ShowWindow(Enum index, bool resetMask = true, UILayer layer = UILayer.Bottom)
		{
			var i = Convert.ToInt32(index);
			if (!windows.TryGetValue(i, out var window))
			{
				var type = GetType().Assembly.GetTypes().First(t => t.GetCustomAttribute<UIAttribute>()?.Index == i);
				windows[i] = window = (AWindow)Activator.CreateInstance(type, type.GetCustomAttribute<UIAttribute>().ResourcePath);
				window.Init();
			}
			window.Transform.SetParent(Transform.Roots.Find(r => r.gameObject.name == layer.ToString()) ?? new GameObject(layer.ToString()).transform);
			window.Open();
		}

		public void SendMessage(Enum index, UIMessageData message) => windows[Convert.ToInt32(index)].OnMessage(message);
	}
}

public static class IEnumeratorTool
{
	private static readonly List<(IEnumerator routine, Func<bool> ready)> Waiting = new();
	private static double time;

	// Runs to the next yield, which waits a frame, seconds of the clock, or an AsyncOperation.
	public static void StartCoroutine(IEnumerator routine)
	{
		if (routine.MoveNext())
		{
			var until = time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
			var operation = routine.Current as AsyncOperation;
			Waiting.Add((routine, () => time >= until && (operation?.isDone ?? true)));
		}
	}

	// One frame, as the host runs it.
	public static void Update(double deltaTime)
	{
		time += deltaTime;
		var ready = Waiting.FindAll(w => w.ready());
		Waiting.RemoveAll(ready.Contains);
		ready.ForEach(w => StartCoroutine(w.routine));
	}
}
