using System;
using UnityEngine;

/// <summary>
/// Walks the quests of its QuestData in order; the current quest's index and state, and the kills
/// counted for an active collect quest, are kept in PlayerPrefs.
/// </summary>
public class QuestController : MonoBehaviour
{
    public enum QuestState
    {
        QUEST_AVAILABLE,
        QUEST_ACTIVE,
        QUEST_COMPLETED,
        QUEST_CLOSED
    }

    public static QuestController Instance;

    public QuestData questData;

    public Action OnQuestStateChanged;

    int QuestIndex
    {
        get { return PlayerPrefs.GetInt("velnotia_quest_index", 0); }
        set { PlayerPrefs.SetInt("velnotia_quest_index", value); }
    }

    /// <summary>
    /// Null once every quest of questData is closed.
    /// </summary>
    public Quest CurrentQuest
    {
        get { return QuestIndex < questData.quests.Count ? questData.quests[QuestIndex] : null; }
    }

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        RpgData.OnKilledNamedEnemy += OnKilledNamedEnemy;
    }

    void OnDisable()
    {
        RpgData.OnKilledNamedEnemy -= OnKilledNamedEnemy;
    }

    static string CollectedKey(string item)
    {
        return "velnotia_quest_collected_" + item;
    }

    /// <summary>
    /// Counts a kill of one of the active collect quest's items; once every item has its count,
    /// the quest is completed.
    /// </summary>
    void OnKilledNamedEnemy(string item)
    {
        Quest q = CurrentQuest;
        if (q == null || q.type != Quest.QuestType.QUEST_COLLECT || GetCurrentQuestState() != QuestState.QUEST_ACTIVE
            || !q.items.Exists(i => i.item.name == item)) {
            return;
        }
        PlayerPrefs.SetInt(CollectedKey(item), PlayerPrefs.GetInt(CollectedKey(item), 0) + 1);
        if (q.items.TrueForAll(i => PlayerPrefs.GetInt(CollectedKey(i.item.name), 0) >= i.count)) {
            SetCurrentQuestState(QuestState.QUEST_COMPLETED);
        }
    }

    public QuestState GetCurrentQuestState()
    {
        return (QuestState)PlayerPrefs.GetInt("velnotia_quest_state", (int)QuestState.QUEST_AVAILABLE);
    }

    /// <summary>
    /// Closing rewards the quest and moves on: the next quest is stored as available. A quest made
    /// active counts its items from zero.
    /// </summary>
    public void SetCurrentQuestState(QuestState state)
    {
        if (state == QuestState.QUEST_ACTIVE) {
            foreach (QuestItems i in CurrentQuest.items) {
                PlayerPrefs.SetInt(CollectedKey(i.item.name), 0);
            }
        }
        if (state == QuestState.QUEST_CLOSED) {
            Quest q = CurrentQuest;
            RpgData.AddCoins(q.Coins);
            RpgPlayerController.Instance.RPGSYS.IncXp(q.Experience);
            QuestIndex++;
            state = QuestState.QUEST_AVAILABLE;
        }
        PlayerPrefs.SetInt("velnotia_quest_state", (int)state);
        if (OnQuestStateChanged != null) {
            OnQuestStateChanged();
        }
    }
}
