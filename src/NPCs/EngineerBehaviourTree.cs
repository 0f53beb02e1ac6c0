/*
 * Builds the engineer's schedule tree, which the Tree base evaluates each frame. While the
 * engineer is not marked dead, the first matching branch wins. From time 600 it heads to the AI
 * core. Otherwise, once communication is fixed, it goes to the workshop. Otherwise, once parts are
 * received, it walks to the communication waypoint and runs the fix. In every other case it
 * patrols.
 */
using System.Collections.Generic;
using NPCs.ScheduleNodes;
using NPCs.BehaviourTree;
using UnityEngine;
using UnityEngine.AI;

namespace NPCs
{
    public class EngineerBehaviourTree : BehaviourTree.Tree
    {
        public Transform[] wpsPatrol;

        public Transform wpCommunication;

        public Transform wpWorkshop;

        public Transform wpAICore;
        protected override Node SetupTree()
        {
            // One agent is shared by every movement node in this tree.
            NavMeshAgent agent = gameObject.GetComponent<NavMeshAgent>();
            Node rootNode = new Sequence(new List<Node>
            {
                new CheckAlive("Engineer"),
                new Selector(new List<Node>
                {
                    new Sequence(new List<Node>
                    {
                        new CheckTime(600),
                        new MoveToWaypoint(agent, wpAICore)
                    }),
                    new Sequence(new List<Node>
                    {
                        new CheckProgress("FixedCommunication"),
                        new MoveToWaypoint(agent, wpWorkshop)
                    }),
                    new Sequence(new List<Node>
                    {
                        new CheckProgress("EngineerReceivedParts"),
                        new MoveToWaypoint(agent, wpCommunication),
                        new FixCommunication()
                    }),
                    new Patrol(agent, wpsPatrol)
                })
            });

            return rootNode;
        }
    }
}
