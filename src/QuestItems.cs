using System;

/// <summary>
/// One entry of a collect quest: the item and how many of it.
/// </summary>
[Serializable]
public class QuestItems
{
    public ItemName item;

    public int count;
}
