/*
 * Gives the NPC a tree that is only a Patrol over wpsPatrol with its own NavMeshAgent, with no
 * alive, time or progress checks.
 */
using NPCs.ScheduleNodes;
using NPCs.BehaviourTree;
using UnityEngine;
using UnityEngine.AI;

namespace NPCs
{
    public class MinorNPCBehaviourTree1 : BehaviourTree.Tree
    {
        public Transform[] wpsPatrol;

        protected override Node SetupTree()
        {
            NavMeshAgent agent = gameObject.GetComponent<NavMeshAgent>();
            Node rootNode = new Patrol(agent, wpsPatrol);

            return rootNode;
        }
    }
}
