// Stand-in for the Unity engine: a tree of GameObjects and components. Prefabs are not part of this
// code, so Transform.Find makes a missing child as a blank placeholder.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class GameObject
	{
		public string name;
		public bool activeSelf = true;
		public readonly List<Component> components = new();
		public readonly Transform transform;

		public GameObject(string name, Transform parent = null)
		{
			this.name = name;
			transform = GetComponent<Transform>();
			transform.SetParent(parent);
		}

		public void SetActive(bool value) => activeSelf = value;

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		/// <summary>
		/// When no component of the type is attached, this stub adds a new one, where Unity's
		/// GetComponent returns null.
		/// </summary>
		public Component GetComponent(Type type)
		{
			var component = components.Find(type.IsInstanceOfType);
			if (component == null)
			{
				components.Add(component = (Component)Activator.CreateInstance(type));
				component.gameObject = this;
			}
			return component;
		}
	}

	public class Component
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public static readonly List<Transform> Roots = new();

		public Transform parent;
		public readonly List<Transform> children = new();

		public Transform Find(string path)
		{
			var found = this;
			foreach (var name in path.Split('/'))
			{
				found = found.children.Find(c => c.gameObject.name == name) ?? new GameObject(name, found).transform;
			}
			return found;
		}

		public void SetParent(Transform value)
		{
			(parent?.children ?? Roots).Remove(this);
			parent = value;
			(value?.children ?? Roots).Add(this);
		}
	}

	public static class Debug
	{
		/// <summary>
		/// This stub writes to standard output, where Unity logs to its console and log file.
		/// </summary>
		public static void Log(object message) => Console.WriteLine(message);
	}

	public record WaitForSeconds(float seconds);

	public class AsyncOperation(Task task)
	{
		public bool isDone => task.IsCompleted;
	}
}
