/*
 * Action node that sets the agent's destination on its first evaluation and returns RUNNING. It
 * keeps returning RUNNING until the path is computed and the remaining distance reaches zero, then
 * turns the agent to the waypoint's rotation and succeeds.
 */
using NPCs.BehaviourTree;
using UnityEngine;
using UnityEngine.AI;

namespace NPCs.ScheduleNodes
{
    public class MoveToWaypoint : Node
    {
        //NPC Navmesh Agent
        NavMeshAgent agent;
        //Destination
        Transform waypoint;

        /// <summary>
        /// Never reset, so each node sets its destination once; if the waypoint moves later, the
        /// agent does not follow.
        /// </summary>
        bool hasPath;

        public MoveToWaypoint(NavMeshAgent agent, Transform waypoint)
        {
            this.agent = agent;
            this.waypoint = waypoint;
        }

        public override Nodestate Evaluate()
        {
            //check if destination has been set
            if (!hasPath)
            {
                agent.destination = waypoint.position;
                hasPath = true;
                state = Nodestate.RUNNING;
            }
            //when agent is within radius of destination
            else if (!agent.pathPending && agent.remainingDistance <= 0)
            {
                // Matching the waypoint's rotation lets the scene's waypoint facing decide which
                // way the NPC looks on arrival.
                agent.GetComponent<Transform>().rotation = waypoint.rotation;

                state = Nodestate.SUCCESS;
            }
            else
            {
                //"moving towards waypoint"
                state = Nodestate.RUNNING;
            }
            return state;
        }
    }
}
