/*
 * Tracks a small set of active collect-and-claim quests and keeps all progress in PlayerPrefs.
 * Definitions live in questDb and are addressed by array index; active ids are saved as one string
 * of numbers each followed by a semicolon, item counts per item name, and a counter that picks the
 * next quest. RegisterItem raises onQuestUpdated for every active quest; ClaimQuest spends items,
 * pays rewards, drops the quest and adds the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Velnotia
{
    public class SimpleQuestSystem : MonoBehaviour
    {
        [Serializable]
        public class SimpleQuest
        {
            public string questName;

            public ItemName itemNAme;

            public int killCount;

            public int xpReward;

            public int coinsReward;

            public Sprite icon;
        }

        public static SimpleQuestSystem Instance;

        public Action<int> onQuestAdded;

        public Action<int> onQuestCompleted;

        public Action<int> onQuestUpdated;

        public SimpleQuest[] questDb;

        /// <summary>
        /// Ids 0 to StartQuestCount minus one are active before anything is saved, and LastQuestId
        /// starts at this value so the first added quest follows them.
        /// </summary>
        private static readonly int StartQuestCount = 3;

        public int LastQuestId
        {
            get
            {
                return PlayerPrefs.GetInt("velnotia_lastQid", StartQuestCount);
            }
            set
            {
                PlayerPrefs.SetInt("velnotia_lastQid", value);
            }
        }

        private static string GetDefaultQuestsStr()
        {
            string ids = string.Empty;
            // With StartQuestCount 3 this yields "0;1;2;".
            for (int i = 0; i < StartQuestCount; i++)
            {
                ids = ids + i + ";";
            }

            return ids;
        }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// id is an index into questDb; an out-of-range id throws.
        /// </summary>
        public SimpleQuest GetQuestById(int id)
        {
            return questDb[id];
        }

        public List<int> GetCurrentQuestIds()
        {
            List<int> list = new List<int>();
            string ids = PlayerPrefs.GetString("velnotia_simplequest_ids", GetDefaultQuestsStr());
            string[] parts = ids.Split(';');
            // Every id ends with a semicolon, so Split leaves an empty last part that the loop
            // skips. Example: "0;1;2;" yields [0,1,2]; a saved empty string yields an empty list.
            for (int i = 0; i < parts.Length - 1; i++)
            {
                list.Add(int.Parse(parts[i]));
            }

            return list;
        }

        private void AddNewId(int id)
        {
            string ids = PlayerPrefs.GetString("velnotia_simplequest_ids", GetDefaultQuestsStr());
            ids = ids + id + ";";
            PlayerPrefs.SetString("velnotia_simplequest_ids", ids);
        }

        private void RemoveId(int id)
        {
            List<int> currentQuestIds = GetCurrentQuestIds();
            // List.Remove drops only the first matching id; the string is rebuilt and saved even
            // if the id was absent.
            currentQuestIds.Remove(id);
            string ids = string.Empty;
            foreach (int item in currentQuestIds)
            {
                ids = ids + item + ";";
            }

            PlayerPrefs.SetString("velnotia_simplequest_ids", ids);
        }

        public void RegisterItem(ItemName itemName)
        {
            List<int> currentQuestIds = GetCurrentQuestIds();
            for (int i = 0; i < currentQuestIds.Count; i++)
            {
                int id = currentQuestIds[i];
                SimpleQuest quest = GetQuestById(id);
                // Items match by name string; the break counts one item once even when several
                // active quests want it, and they share that count.
                if (quest.itemNAme.name.Equals(itemName.name))
                {
                    ChangeItemCount(itemName.name, 1);
                    Updatall();
                    break;
                }
            }
        }

        public void ClaimQuest(int id)
        {
            SimpleQuest quest = GetQuestById(id);
            int itemCount = GetItemCount(quest.itemNAme.name);
            // Example: 7 collected against a killCount of 5 leaves 2 for any later quest on the
            // same item. The completion event comes last and adds the next quest.
            if (itemCount >= quest.killCount)
            {
                ChangeItemCount(quest.itemNAme.name, -quest.killCount);
                RewardUser(quest);
                RemoveId(id);
                OnQuestCompletedAction(id);
            }
            else
            {
                Debug.LogError("Trying to claim incompleted quest");
            }
        }

        private void RewardUser(SimpleQuest q)
        {
            RpgData.AddCoins(q.coinsReward);
            RpgPlayerController.Instance.RPGSYS.IncXp(q.xpReward);
            Debug.Log("You got " + q.coinsReward + " coins and " + q.xpReward + " XP");
        }

        public void Updatall()
        {
            List<int> currentQuestIds = GetCurrentQuestIds();
            for (int i = 0; i < currentQuestIds.Count; i++)
            {
                OnQuestUpdatedAction(currentQuestIds[i]);
            }
        }

        public int GetItemCount(string name)
        {
            return PlayerPrefs.GetInt("velnotia_qitem_" + name, 0);
        }

        /// <summary>
        /// Counts default to 0 under a prefixed key; negative deltas are accepted.
        /// </summary>
        public int ChangeItemCount(string name, int delta)
        {
            int count = GetItemCount(name);
            count += delta;
            PlayerPrefs.SetInt("velnotia_qitem_" + name, count);
            return count;
        }

        private void AddNewQuest()
        {
            // The id is read before the counter advances, then wrapped by questDb.Length. Example:
            // 5 quests and a counter of 5 add quest 0 and leave the counter at 6.
            int lastQuestId = LastQuestId;
            LastQuestId++;
            lastQuestId %= questDb.Length;
            SimpleQuest quest = GetQuestById(lastQuestId);
            AddNewId(lastQuestId);
            OnQuestAddedAction(lastQuestId);
        }

        private void OnQuestCompletedAction(int id)
        {
            if (onQuestCompleted != null)
            {
                onQuestCompleted(id);
            }

            // Completion listeners run before the replacement quest is added and announced.
            AddNewQuest();
        }

        private void OnQuestAddedAction(int id)
        {
            if (onQuestAdded != null)
            {
                onQuestAdded(id);
            }
        }

        private void OnQuestUpdatedAction(int id)
        {
            if (onQuestUpdated != null)
            {
                onQuestUpdated(id);
            }
        }
    }
}
