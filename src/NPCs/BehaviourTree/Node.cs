/*
 * Base tree node: Evaluate returns FAILURE unless overridden, and each node owns a key-value
 * store. Reads and removals try the node's own store first and then walk parent links toward the
 * root, so a value set on an ancestor is visible to all its descendants, while SetData always
 * writes to the node itself.
 */
using System.Collections.Generic;
namespace NPCs.BehaviourTree
{
    public class Node
    {
        protected Nodestate state;
        //reference to parent node
        public Node parent;
        private Dictionary<string, object> data = new Dictionary<string, object>();

        public Node()
        {
            parent = null;
        }

        //Node evaluataion, should be overriden
        public virtual Nodestate Evaluate()
        {
            return Nodestate.FAILURE;
        }

        public void SetData(string key, object value)
        {
            data[key] = value;
        }

        //data retrieval that goes upwards upon failure
        public object GetData(string key)
        {
            object value;
            if (data.TryGetValue(key, out value))
            {
                return value;
            }
            if (parent != null)
            {
                return parent.GetData(key);
            }
            // Null means no node on the chain holds the key, or the key holds a null value.
            return null;
        }

        //data removal that goes upwards upon failure
        public bool ClearData(string key)
        {
            if (data.ContainsKey(key))
            {
                data.Remove(key);
                return true;
            }
            else if (parent != null)
            {
                // Only the nearest holder of the key loses it; the same key on a higher ancestor
                // stays.
                return parent.ClearData(key);
            }
            return false;
        }
    }
}
