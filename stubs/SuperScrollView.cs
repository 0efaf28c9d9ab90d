// Stand-in for SuperScrollView's list view: with no viewport every index is shown, each item under
// the list view's object, named by its index.
using System;
using UnityEngine;

namespace SuperScrollView
{
	public class LoopListViewItem2 : Component
	{
	}

	public class LoopListView2 : Component
	{
		private Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndex;
		private int itemCount;

		public void InitListView(int itemTotalCount, Func<LoopListView2, int, LoopListViewItem2> onGetItemByIndexFunc)
		{
			onGetItemByIndex = onGetItemByIndexFunc;
			itemCount = itemTotalCount;
			RefreshAllShownItem();
		}

		public void SetListItemCount(int count) => itemCount = count;

		public void RefreshAllShownItem()
		{
			transform.children.Clear();
			for (int i = 0; i < itemCount; i++)
			{
				onGetItemByIndex(this, i)?.gameObject.name = i.ToString();
			}
		}

		public LoopListViewItem2 NewListViewItem(string itemPrefabName) => new GameObject(itemPrefabName, transform).GetComponent<LoopListViewItem2>();
	}
}
