using UnityEngine;

namespace NPCs.BehaviourTree
{
    public abstract class Tree : MonoBehaviour
    {
        public Node root;
        protected abstract Node SetupTree();

        // Start is called before the first frame update
        protected void Start()
        {
            root = SetupTree();
        }

        // Update is called once per frame
        void Update()
        {
            if (root != null)
            {
                root.Evaluate();
            }
        }
    }
}
