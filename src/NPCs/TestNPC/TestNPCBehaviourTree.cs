/*
 * Moves a NavMeshAgent along waypoints 0, 1 and 2 in turn, so the array needs at least three
 * elements. Position checks pick the leg: at waypoint 1 go to 2, at waypoint 0 go to 1, otherwise
 * go to 0.
 */
using System.Collections.Generic;
using NPCs.ScheduleNodes;
using NPCs.BehaviourTree;
using UnityEngine;
using UnityEngine.AI;

namespace NPCs.TestNPC
{
    public class TestNPCBehaviourTree : BehaviourTree.Tree
    {
        public Transform[] waypoints;

        public NavMeshAgent npc;
        protected override Node SetupTree()
        {
            // CheckWaypointReached keeps succeeding once reached, so after the agent has touched
            // waypoint 1 the first branch keeps winning from then on.
            Node rootNode = new Selector(new List<Node>
            {
                //check where npc is
                new Sequence(new List<Node>
                {
                    new CheckWaypointReached(npc.GetComponent<Transform>(), waypoints[1]),
                    new MoveToWaypoint(npc, waypoints[2])
                }),
                new Sequence(new List<Node>
                {
                    new CheckWaypointReached(npc.GetComponent<Transform>(), waypoints[0]),
                    new MoveToWaypoint(npc, waypoints[1])
                }),
                new MoveToWaypoint(npc, waypoints[0])
            });

            return rootNode;
        }
    }
}
