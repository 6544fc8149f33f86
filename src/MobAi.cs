using Velnotia.SimEngine;
using UnityEngine;

/// <summary>
/// A wild animal the player fights. Its death rewards its QuestItem, if it has one, which counts
/// the kill for quests and badges, gives one meat and offers the eat button.
/// </summary>
public class MobAi : AnimalAi
{
	public LiveSystem LS
	{
		get
		{
			return GetComponent<LiveSystem>();
		}
	}

	public MapMarker MapMarker
	{
		get
		{
			return GetComponent<MapMarker>();
		}
	}

	/// <summary>
	/// AnimalAi has the Awake, so the death is subscribed here.
	/// </summary>
	private void Start()
	{
		LS.onDied += OnMobDied;
	}

	private void OnMobDied()
	{
		QuestItem questItem = GetComponent<QuestItem>();
		if (questItem != null)
		{
			questItem.RewardItem();
		}
		RpgData.AddMeat(1);
		CanvasController.Instance.SetEatButton(true);
	}

	public void MakeAgressive()
	{
		isScared = false;
	}

	public void MakePeaceful()
	{
		isScared = true;
	}
}
