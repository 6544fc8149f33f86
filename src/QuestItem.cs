/*
 * Credits one collected item of its name to player data and quests.
 */
using Velnotia;
using UnityEngine;

public class QuestItem : MonoBehaviour
{
	public ItemName name;

	public void RewardItem()
	{
		RpgData.AddKilled(name, 1);
		SimpleQuestSystem.Instance.RegisterItem(name);
	}
}
