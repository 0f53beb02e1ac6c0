/*
 * Base for nodes with an ordered child list; the constructor sets each child's parent to this
 * node, so a child's GetData and ClearData fall back to this node's store.
 */
using System.Collections.Generic;
namespace NPCs.BehaviourTree
{
    public abstract class CompositeNode : Node
    {
        //list of child nodes of the composite node
        protected List<Node> children = new List<Node>();
        //attach constructor

        public CompositeNode(List<Node> children)
        {
            foreach (Node child in children)
            {
                Attach(child);
            }
        }

        private void Attach(Node node)
        {
            node.parent = this;
            children.Add(node);
        }

    }
}
