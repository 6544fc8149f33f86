/*
 * Tracks one object's XP, level and spendable stat points, storing each value in PlayerPrefs under
 * a key suffixed with the object's ObjectId. Awake must read that id before Init, because every
 * persisted property builds its key from it. IncXp scales each gain by the RpgData multiplier and
 * levels up repeatedly while current XP exceeds the threshold. Each level step subtracts the
 * threshold, loads the next one and grants free points. The Inc*Pts methods spend those points,
 * and each stat write raises onStatsChanged.
 */
using UnityEngine;
using Velnotia;
using System;

[RequireComponent(typeof(ObjectId))]
public class RpgSystem : MonoBehaviour
{
	public int[] xpPerLevel;
	public int ptsPerLevel = 1;
	public bool isLevelsEndless;
	private bool _isRunning;
	public System.Action OnRunningStateChanged;
	public bool _isShieldActive;

	private string _id;

	public System.Action<int> OnLevelUp;
	public System.Action onXpChanged;
	public System.Action onStatsChanged;

	/// <summary>
	/// The setter raises OnRunningStateChanged on every assignment, even when the value does not
	/// change.
	/// </summary>
	public bool IsRunning
	{
		get
		{
			return _isRunning;
		}
		set
		{
			_isRunning = value;

			if(OnRunningStateChanged != null)
			{
				OnRunningStateChanged();
			}
		}
	}

	public bool IsShieldActive
	{
		get
		{
			return _isShieldActive;
		}
		set
		{
			_isShieldActive = value;
		}
	}

	void Awake()
	{
		_id = GetComponent<ObjectId>().Id;

		Init();
	}

	void OnStatsCahnged()
	{
		if(onStatsChanged != null)
		{
			onStatsChanged();
		}
	}

	public void Init()
	{
		MaxLevel = xpPerLevel.Length;
		MaxXp = XpForCurrentLevel();
	}

	public void IncXp(int amount)
	{
		TotalXp += RpgData.MultyplierCoinsAndExperience * amount;

		CurrentXp += RpgData.MultyplierCoinsAndExperience * amount;

		// The comparison is strict, so XP exactly equal to the threshold stays on the current
		// level. For example, with MaxXp 100 and CurrentXp 90, a scaled gain of 30 gives 120, and
		// one level step leaves 20 against the next threshold.
		while(CurrentXp > MaxXp)
		{
			LevelUp();
		}

		if(onXpChanged != null)
		{
			onXpChanged();
		}
	}

	public float GetXpPercents()
	{
		return (float)CurrentXp / MaxXp;
	}

	private void LevelUp()
	{
		if(CurrentXp <= MaxXp)
		{
			return;
		}

		if(!isLevelsEndless)
		{
			if(CurrentLevel < MaxLevel)
			{
				increaseLevel();
			}
			else
			{
				// Without endless levels, at the cap XP is clamped to the threshold, which ends the
				// loop in IncXp since it runs only while CurrentXp exceeds MaxXp.
				CurrentXp = MaxXp;
			}
		}
		else
		{
			increaseLevel();
		}

		// While the flags stay unset, both mission notifications fire on every level step,
		// including capped steps.
		if(RpgData.OnMissionStatsChanged != null)
		{
			if(!RpgData.IsAlreadyReached50Lvl)
			{
				RpgData.OnMissionStatsChanged(BadgesController.MissionType.REACHED_50);
			}

			if(!RpgData.IsAlreadyReached100Lvl)
			{
				RpgData.OnMissionStatsChanged(BadgesController.MissionType.REACHED_100);
			}
		}

		AnalyticsController.Instance.SetUserLevel(CurrentLevel);
	}

	private void increaseLevel()
	{
		CurrentLevel++;
		CurrentXp -= MaxXp;
		MaxXp = XpForCurrentLevel();
		FreePts += ptsPerLevel;

		if(OnLevelUp != null)
		{
			OnLevelUp(CurrentLevel);
		}

		CanvasController.Instance.TurnLevelUpHighlight(true);
	}

	private int XpForCurrentLevel()
	{
		// Levels are 1-based, so level n reads entry n-1, and any level past the array reuses the
		// last entry. With {100,200,300}, level 2 needs 200 and level 5 needs 300.
		if(xpPerLevel.Length == 0)
		{
			return 0;
		}

		int xpNeeded = 0;

		if(xpPerLevel.Length <= CurrentLevel)
		{
			xpNeeded = xpPerLevel[xpPerLevel.Length - 1];
		}
		else
		{
			xpNeeded = xpPerLevel[CurrentLevel - 1];
		}

		return xpNeeded;
	}


	public int MaxXp { get; private set; }

	public int MaxLevel { get; private set; }

	public void IncHealthPts()
	{
		if(FreePts > 0)
		{
			HealthPts++;
			FreePts--;
		}

	}

	public void IncManaPts()
	{
		if(FreePts > 0)
		{
			ManaPts++;
			FreePts--;
		}
	}

	public void IncAttackPts()
	{
		if(FreePts > 0)
		{
			AttackPts++;
			FreePts--;
		}
	}

	public int TotalXp
	{
		get
		{
			return PlayerPrefs.GetInt("velnotia_rpgsys_total_xpforobj_" + _id);
		}
		private set
		{
			PlayerPrefs.SetInt("velnotia_rpgsys_total_xpforobj_" + _id, value);
		}
	}

	public int CurrentXp
	{
		get
		{
			return PlayerPrefs.GetInt("velnotia_rpgsys_xpforobj_" + _id);
		}
		private set
		{
			// Each write raises onXpChanged, so IncXp also notifies once per level step as well as
			// at the end.
			PlayerPrefs.SetInt("velnotia_rpgsys_xpforobj_" + _id, value);
			if(onXpChanged != null)
			{
				onXpChanged();
			}
		}
	}

	public int CurrentLevel
	{
		get
		{
			// Unlike the other stored values, which default to 0, the level defaults to 1.
			return PlayerPrefs.GetInt("velnotia_rpgsys_lvlforobj_" + _id, 1);
		}
		private set
		{
			PlayerPrefs.SetInt("velnotia_rpgsys_lvlforobj_" + _id, value);
		}
	}

	public int HealthPts
	{
		get
		{
			return PlayerPrefs.GetInt("velnotia_rpgsys_healthforobj_" + _id);
		}
		set
		{
			PlayerPrefs.SetInt("velnotia_rpgsys_healthforobj_" + _id, value);

			OnStatsCahnged();
		}
	}

	public int ManaPts
	{
		get
		{
			return PlayerPrefs.GetInt("velnotia_rpgsys_speedforobj_" + _id);
		}
		set
		{
			PlayerPrefs.SetInt("velnotia_rpgsys_speedforobj_" + _id, value);

			OnStatsCahnged();
		}
	}

	public int AttackPts
	{
		get
		{
			return PlayerPrefs.GetInt("velnotia_rpgsys_attackforobj_" + _id);
		}
		set
		{
			PlayerPrefs.SetInt("velnotia_rpgsys_attackforobj_" + _id, value);

			OnStatsCahnged();
		}
	}

	public int FreePts
	{
		get
		{
			return PlayerPrefs.GetInt("velnotia_rpgsys_freeptsforobj_" + _id);
		}
		private set
		{
			PlayerPrefs.SetInt("velnotia_rpgsys_freeptsforobj_" + _id, value);

			OnStatsCahnged();
		}
	}
}
