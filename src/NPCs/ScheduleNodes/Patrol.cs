/*
 * Action node that loops an agent through waypoints and never finishes. Each time the agent has
 * arrived, it either keeps waiting while facing the waypoint just reached, or, after waittime
 * seconds, sends the agent to the next waypoint and advances the index with wrap-around.
 */
using NPCs.BehaviourTree;
using UnityEngine;
using UnityEngine.AI;

namespace NPCs.ScheduleNodes
{
    public class Patrol : Node
    {
        //next waypoint index
        int nextPatrolIndex;

        float waittime = 30f;

        /// <summary>
        /// Starting equal to waittime makes the first arrival check send the agent to waypoint 0 at
        /// once, with no wait.
        /// </summary>
        float waitcounter = 30f;

        Transform npc;

        NavMeshAgent agent;

        Transform[] waypoints;

        public Patrol(NavMeshAgent agent, Transform[] waypoints)
        {
            this.agent = agent;
            this.waypoints = waypoints;
            this.npc = agent.GetComponent<Transform>();
        }

        public override Nodestate Evaluate()
        {
            //when agent is within radius of destination
            if (!agent.pathPending && agent.remainingDistance <= 0)
            {
                //dynamic calculation of next waypoint
                if (waitcounter < waittime)
                {
                    // Adding Length before the modulo gives the previous index without going
                    // negative: with 3 waypoints and nextPatrolIndex 0, (0 - 1 + 3) % 3 = 2.
                    npc.rotation = waypoints[(nextPatrolIndex - 1 + waypoints.Length) % waypoints.Length].rotation;
                    waitcounter += Time.deltaTime;
                }
                else
                {
                    agent.destination = waypoints[nextPatrolIndex].position;
                    nextPatrolIndex = (nextPatrolIndex + 1) % waypoints.Length;
                    waitcounter = 0;
                }
            }

            //always returning Running as patrol node does not end itself
            return Nodestate.RUNNING;
        }
    }
}
