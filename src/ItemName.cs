/*
 * Wraps one item name that QuestController compares against killed enemies.
 */
using System;

[Serializable]
public class ItemName
{
    public string name;
}
