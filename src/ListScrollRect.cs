using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A plain list under a ScrollRect: one item per data entry (model index = data index), every item
/// refreshed through ED_UpdateItem.
/// </summary>
public class ListScrollRect : MonoBehaviour
{
	// Set in the view: the scroll view the shop shows and hides.
	public ScrollRect mScrollRect;

	public event ED_2Param<int, int> ED_UpdateItem;

	private List<Transform> Lis_Item = new List<Transform>();

	public void ListViewTranCount(int count, Func<int, int, Transform> instantiate)
	{
		for (int i = 0; i < count; i++)
		{
			// Items are cloned from an inactive model, so they are shown here.
			Transform item = instantiate(i, i);
			item.gameObject.SetActive(true);
			Lis_Item.Add(item);
		}
		UpdateShow();
	}

	public void UpdateShow()
	{
		for (int i = 0; i < Lis_Item.Count; i++)
		{
			ED_UpdateItem?.Invoke(i, i);
		}
	}
}
