/*
 * Maps guide steps to objects. Setting a step again replaces its object, and showing an
 * unregistered step throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ETHotfix
{
	//新手引导：每一步的引导物体
	public class NoviceComponent
	{
		public static NoviceComponent Instance { get; } = new();

		private readonly Dictionary<int, GameObject> StepGameObjects = new();

		public void SetStepGameObjectAndAction(int step, GameObject go)
		{
			StepGameObjects[step] = go;
		}

		public void ShowNoviceStep(int step)
		{
			StepGameObjects[step].SetActive(true);
		}
	}
}
