/*
 * Action node that fires the named Animator trigger and succeeds at once, so the trigger is set
 * again on every tick the node is reached.
 */
using UnityEngine;
using NPCs.BehaviourTree;

namespace NPCs.ScheduleNodes
{
    public class PlayAnimation : Node
    {
        Animator animator;
        string animation;

        public PlayAnimation(Animator animator, string animation)
        {
            this.animator = animator;
            this.animation = animation;
        }

        public override Nodestate Evaluate()
        {
            animator.SetTrigger(animation);
            return Nodestate.SUCCESS;
        }
    }
}
