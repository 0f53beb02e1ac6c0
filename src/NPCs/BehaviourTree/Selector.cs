/*
 * Tries children in list order and returns the first SUCCESS or RUNNING; only when every child
 * fails, or there are none, does it return FAILURE.
 */
using System.Collections.Generic;
namespace NPCs.BehaviourTree
{
    public class Selector : CompositeNode
    {
        public Selector(List<Node> children) : base(children)
        {
        }

        public override Nodestate Evaluate()
        {
            foreach (Node child in children)
            {
                switch (child.Evaluate())
                {
                    case Nodestate.SUCCESS:
                        state = Nodestate.SUCCESS;
                        return state;
                    case Nodestate.RUNNING:
                        state = Nodestate.RUNNING;
                        // Later children are skipped this tick, and the next Evaluate starts again
                        // from the first child.
                        return state;
                    case Nodestate.FAILURE:
                        continue;
                }
            }
            state = Nodestate.FAILURE;
            return state;
        }
    }
}
