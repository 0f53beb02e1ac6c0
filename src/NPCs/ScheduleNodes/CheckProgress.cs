/*
 * Condition node that succeeds when ProgressTracker reports the named flag as set and fails
 * otherwise; the tracker instance is read once, when the node is built.
 */
using Progress;
using NPCs.BehaviourTree;

namespace NPCs.ScheduleNodes
{
    public class CheckProgress : Node
    {
        ProgressTracker progress;

        string condition;

        public CheckProgress(string condition)
        {
            this.condition = condition;
            this.progress = ProgressTracker.Instance;
        }

        public override Nodestate Evaluate()
        {
            //checking if condition hasnt been fulfilled
            if (!progress.GetState(condition))
            {
                return Nodestate.FAILURE;
            }
            return Nodestate.SUCCESS;
        }
    }
}
