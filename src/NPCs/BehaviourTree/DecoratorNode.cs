/*
 * Base for tree nodes wrapping one child; the constructor links that child's parent to this node,
 * and a null child throws.
 */
namespace NPCs.BehaviourTree
{
    public abstract class DecoratorNode : Node
    {
        //the single decorated child
        protected Node child;

        public DecoratorNode(Node child)
        {
            Attach(child);
        }

        private void Attach(Node node)
        {
            node.parent = this;
            child = node;
        }
    }
}
