using UnityEngine;
using Progress;
using NPCs.BehaviourTree;

namespace NPCs.ScheduleNodes
{
    public class CheckAlive : Node
    {
        ProgressTracker progress;
        string entity;
        //Node that checks if an NPC is already dead

        //create node at start of beh. tree, attach main selector to sequence containing check alive and selector

        public CheckAlive(string entity)
        {
            this.entity = entity;
            this.progress = ProgressTracker.Instance;
        }

        /// <summary>
        /// SUCCESS while "&lt;entity&gt;IsDead" is false, so a sequence placed under it stops
        /// running once the entity dies.
        /// </summary>
        public override Nodestate Evaluate()
        {
            //if tracker says the entity is alive
            if (!progress.GetState(entity + "IsDead"))
            {
                return Nodestate.SUCCESS;
            }
            return Nodestate.FAILURE;
        }
    }
}
