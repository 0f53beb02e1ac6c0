/*
 * Action node that marks "<entity>IsDead" in ProgressTracker and succeeds at once, so CheckAlive
 * with the same name fails from then on.
 */
using Progress;
using NPCs.BehaviourTree;

namespace NPCs.ScheduleNodes
{
    public class Die : Node
    {
        string entity;
        //Node that sets '<entity>IsDead' to true.

        public Die(string entity)
        {
            this.entity = entity;
        }

        public override Nodestate Evaluate()
        {
            ProgressTracker.Instance.SetState(entity + "IsDead", true);
            return Nodestate.SUCCESS;
        }
    }
}
