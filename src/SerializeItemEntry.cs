/*
 * Serializable pair of an item id and a float start time, used in NPCDefinition.neededItems.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SerializeItemEntry
{
    public int itemID;
    public float startTime;
}
