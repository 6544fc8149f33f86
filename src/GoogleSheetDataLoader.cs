/*
 * Fetches the AnimalStats table through CloudConnectorCore at startup, keeps one persistent
 * instance across scene loads, and stores each parsed row by name. The request is sent in Awake,
 * and the response arrives through processedResponseCallback, which ParseData listens to while the
 * component is enabled. Each row is also broadcast through OnStatsUpdated and can later be looked
 * up with GetStats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Example of google sheet loader
public class GoogleSheetDataLoader: MonoBehaviour
{
    private const string TABLE_NAME = "AnimalStats";

    public static GoogleSheetDataLoader I;

    private Dictionary<string, AnimalStats> _stats = new Dictionary<string, AnimalStats>(); 

    public static Action<AnimalStats> OnStatsUpdated;

    private void Awake()
    {
        if (I != null)
        {
            Destroy(gameObject);
            return;
        }

        I = this;
        DontDestroyOnLoad(gameObject);


        // Make request to get data from table
        CloudConnectorCore.GetTable(TABLE_NAME, true);
    }

    private void OnEnable()
    {
        CloudConnectorCore.processedResponseCallback.AddListener(ParseData);
    }

    private void OnDisable()
    {
        CloudConnectorCore.processedResponseCallback.RemoveListener(ParseData);
    }

    private void ParseData(CloudConnectorCore.QueryType query, List<string> objTypeNames, List<string> jsonData)
    {
        Debug.Log("[GoogleSheetDataLoader]: ParseData");
        // Check for type of query it can be get table
        if (query == CloudConnectorCore.QueryType.getTable)
        {
            // Only the first type name and the first JSON string of a response are examined.
            if (String.Compare(objTypeNames[0], TABLE_NAME) == 0)
            {
                AnimalStats[] stats = GSFUJsonHelper.JsonArray<AnimalStats>(jsonData[0]);
                foreach (AnimalStats stat in stats)
                {
                    // Dictionary.Add throws on a name already stored, so a duplicate row name or a
                    // second getTable response stops parsing at that row.
                    _stats.Add(stat.name, stat);
                    OnUpdateStat(stat);
                    Debug.Log(stat.name + " health[" + stat.health + "] attack[" + stat.attack + "]");
                }
            }
            else
            {
                Debug.LogError("Incorrect table: " + objTypeNames[0]);
            }
        }
        else
        {
            Debug.LogError("Query type: " + query);
    	}
    }

    private void OnUpdateStat(AnimalStats stats)
    {
        if (OnStatsUpdated != null)
        {
            OnStatsUpdated(stats);
        }
    }

    /// <summary>
    /// Returns null for a name that has not been loaded or is not in the table.
    /// </summary>
    public AnimalStats GetStats(string name)
    {
        AnimalStats result = null;
        _stats.TryGetValue(name, out result);
        return result;
    }

    [Serializable]
    public class AnimalStats
    {
        public string name;
        public int attack;
        public int health;
        public float hitDistance;
        public float hitAngle;

		public float senseDistance;

		// что получают игроки за врага
		// Опыт
		public int rewardXp;
		// Мана
		public int rewardMana;
		// вливаем ХП 
		public int rewardHealth;
    }
}
