/*
 * Decorator that swaps SUCCESS and FAILURE from its child, passes RUNNING through, and stores the
 * result in state before returning it.
 */
namespace NPCs.BehaviourTree
{
    public class Inverter : DecoratorNode
    {
        public Inverter(Node child) : base(child)
        {
        }

        public override Nodestate Evaluate()
        {
            switch (child.Evaluate())
            {
                case Nodestate.FAILURE:
                    state = Nodestate.SUCCESS;
                    break;
                case Nodestate.SUCCESS:
                    state = Nodestate.FAILURE;
                    break;
                case Nodestate.RUNNING:
                    state = Nodestate.RUNNING;
                    break;
                // Any state not listed above counts as FAILURE.
                default:
                    state = Nodestate.FAILURE;
                    break;
            }
            return state;
        }
    }
}
