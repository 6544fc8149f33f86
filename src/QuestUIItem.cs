/*
 * A UI slot showing an item image and a count text. SetKilledEnough dims both to half opacity and
 * Refresh restores full opacity, each keeping the existing colour channels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class QuestUIItem
{
	public Image itemsImage;

	public Text itemCount;

	public int NumberOfKilledMobs;

	public ItemName itemName;

	/// <summary>
	/// Proxies the count label's text.
	/// </summary>
	public string ItemCountText
	{
		get
		{
			return itemCount.text;
		}
		set
		{
			itemCount.text = value;
		}
	}

	public void SetKilledEnough()
	{
		itemsImage.color = new Color(itemsImage.color.r, itemsImage.color.g, itemsImage.color.b, 0.5f);
		itemCount.color = new Color(itemCount.color.r, itemCount.color.g, itemCount.color.b, 0.5f);
	}

	public void Refresh()
	{
		itemsImage.color = new Color(itemsImage.color.r, itemsImage.color.g, itemsImage.color.b, 1f);
		itemCount.color = new Color(itemCount.color.r, itemCount.color.g, itemCount.color.b, 1f);
	}
}
