/*
 * Inspector data for an NPC: a name exposed read-only through Name, a knowledge string, and the
 * item entries it needs.
 */
using UnityEngine;

public class NPCDefinition : MonoBehaviour
{
    [SerializeField] private string name = null;

    public string deathKnowledge;

    public SerializeItemEntry[] neededItems;

    public string Name { get => name; }
}
