// Stand-in for UnityEngine.UI and UnityEngine.Events.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		private Action listeners;

		public void AddListener(Action call) => listeners += call;

		/// <summary>
		/// This stub clears every listener, where Unity removes only listeners added from script
		/// and keeps persistent ones.
		/// </summary>
		public void RemoveAllListeners() => listeners = null;

		public void Invoke() => listeners?.Invoke();
	}

	public class UnityEvent<T>
	{
		private Action<T> listeners;

		public void AddListener(Action<T> call) => listeners += call;

		public void Invoke(T value) => listeners?.Invoke(value);
	}
}

namespace UnityEngine.UI
{
	public class Button : Component
	{
		public UnityEvent onClick = new();
	}

	public class Text : Component
	{
		public string text;
	}

	public class Slider : Component
	{
		public float value;
	}

	public class Toggle : Component
	{
		public UnityEvent<bool> onValueChanged = new();

		private bool on;

		// Turning on turns the other toggles under the parent off, as a toggle group would.
		public bool isOn
		{
			get => on;
			set
			{
				if (on != value)
				{
					on = value;
					foreach (var other in transform.parent.children.SelectMany(c => c.gameObject.components.OfType<Toggle>()).Where(t => value && t != this))
					{
						other.isOn = false;
					}
					onValueChanged.Invoke(value);
				}
			}
		}
	}
}
