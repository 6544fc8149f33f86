using System;
using UnityEngine;

/// <summary>
/// Walks the quests of its QuestData in order; the current quest's index and state are kept in
/// PlayerPrefs.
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

    public QuestState GetCurrentQuestState()
    {
        return (QuestState)PlayerPrefs.GetInt("velnotia_quest_state", (int)QuestState.QUEST_AVAILABLE);
    }

    /// <summary>
    /// Closing rewards the quest and moves on: the next quest is stored as available.
    /// </summary>
    public void SetCurrentQuestState(QuestState state)
    {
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
