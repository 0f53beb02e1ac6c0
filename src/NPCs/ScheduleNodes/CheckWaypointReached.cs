using NPCs.BehaviourTree;
using UnityEngine;

namespace NPCs.ScheduleNodes
{
    public class CheckWaypointReached : Node
    {
        Transform npc;

        Transform waypoint;

        bool reached;

        public CheckWaypointReached(Transform npc, Transform waypoint)
        {
            this.npc = npc;
            this.waypoint = waypoint;
            this.reached = false;
        }

        /// <summary>
        /// Once reached, the result is cached for good, so later moves away from the waypoint are
        /// ignored.
        /// </summary>
        public override Nodestate Evaluate()
        {
            //if node has already been evaluated as success
            if (reached)
            {
                return state;
            }

            // Only x and z are compared, ignoring height, within 0.1 units, as an agent stops near
            // its destination rather than exactly on it.
            if (new Vector2(npc.position.x - waypoint.position.x, npc.position.z - waypoint.position.z).magnitude <= 0.1f)
            {
                reached = true;
                state = Nodestate.SUCCESS;
            }
            else
            {
                state = Nodestate.FAILURE;
            }

            return state;
        }
    }
}
