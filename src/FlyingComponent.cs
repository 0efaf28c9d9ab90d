/*
 * Shows a floating tip by writing it into the Text of a root object named FlyingTips.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ETHotfix
{
	//飘字提示
	public class FlyingComponent
	{
		public static FlyingComponent Instance { get; set; } = new();

		private readonly Text TipsText = new GameObject("FlyingTips").GetComponent<Text>();

		public void ShowTips(string tips)
		{
			TipsText.text = tips;
		}
	}
}
