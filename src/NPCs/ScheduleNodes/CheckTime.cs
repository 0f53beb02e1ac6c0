/*
 * Succeeds once the time loop's current time reaches targetTime and fails before that; for
 * example, CheckTime(345) fails at 300 and succeeds at 345 and after.
 */
using NPCs.BehaviourTree;

namespace NPCs.ScheduleNodes
{
    public class CheckTime : Node
    {
        TimeloopManager timeloop;

        float targetTime;

        public CheckTime(float targetTime)
        {
            this.targetTime = targetTime;
            this.timeloop = TimeloopManager.GetInstance();
        }

        public override Nodestate Evaluate()
        {
            if (timeloop.currentTimeProperty >= targetTime)
            {
                return Nodestate.SUCCESS;
            }
            return Nodestate.FAILURE;
        }
    }
}
