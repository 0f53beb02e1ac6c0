/*
 * Runs children in order and returns the first FAILURE or RUNNING; SUCCESS comes only when every
 * child succeeds, or there are none. Earlier children are evaluated again on every call.
 */
using System.Collections.Generic;
namespace NPCs.BehaviourTree
{
    public class Sequence : CompositeNode
    {
        public Sequence(List<Node> children) : base(children)
        {

        }
        public override Nodestate Evaluate()
        {
            foreach (Node child in children)
            {
                switch (child.Evaluate())
                {
                    case Nodestate.FAILURE:
                        state = Nodestate.FAILURE;
                        return state;
                    case Nodestate.RUNNING:
                        state = Nodestate.RUNNING;
                        return state;
                    case Nodestate.SUCCESS:
                        continue;
                    // An unlisted state ends the sequence as SUCCESS without running the remaining
                    // children.
                    default:
                        state = Nodestate.SUCCESS;
                        return state;
                }
            }
            // This path leaves state unchanged, so it can still hold an earlier FAILURE or
            // RUNNING.
            return Nodestate.SUCCESS;
        }
    }
}
