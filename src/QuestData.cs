/*
 * Serializable quest definitions, and a ScriptableObject asset holding a list of them with item
 * and NPC name lists. A Quest carries display texts, an experience and coin reward, a type and the
 * items to collect; hidden fields stay serialized but out of the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Quest
{
    public string questId;

    [HideInInspector]
    public NpcName talkTarget;

    [HideInInspector]
    public DialogName talkDialog;

    [Space(10f)]
    [Header("Other settings")]
    public string questName;

    public string questDescription;

    public string questActivatedMessage;

    public string questOverMessage;

    [HideInInspector]
    public NpcName npcName;

    [HideInInspector]
    public DialogName startDialog;

    [HideInInspector]
    public DialogName endDialog;

    [Header("Reward")]
    [Space(10f)]
    public int Experience;

    public int Coins;

    public enum QuestType { QUEST_COLLECT, TALK }

    [HideInInspector]
    public QuestType type = QuestType.QUEST_COLLECT;

    [Space(10f)]
    [Header("Items to collect - if quest type is COLLECT")]
    public List<QuestItems> items = new List<QuestItems>();
}
[Serializable]
public class QuestData : ScriptableObject
{
    public List<string> questItemNames = new List<string>();

    [HideInInspector]
    public List<string> npcNames = new List<string>();

    public List<Quest> quests = new List<Quest>();
}
