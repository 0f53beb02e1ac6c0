/*
 * Action node that returns RUNNING while it adds up frame time, then sets FixedCommunication and
 * succeeds. With a waittime of 10, about ten seconds of evaluations pass first. waitcounter is
 * never reset, so later evaluations succeed at once.
 */
using Progress;
using NPCs.BehaviourTree;
using UnityEngine;

namespace NPCs.ScheduleNodes
{
    public class FixCommunication : Node
    {
        float waitcounter;
        float waittime = 10f;
        ProgressTracker progress;

        //Node to fix the antenna

        public FixCommunication()
        {
            this.progress = ProgressTracker.Instance;
        }

        public override Nodestate Evaluate()
        {
            if (waitcounter < waittime)
            {
                waitcounter += Time.deltaTime;
                return Nodestate.RUNNING;
            }
            else
            {
                progress.SetState("FixedCommunication", true);
            }
            return Nodestate.SUCCESS;
        }
    }
}
