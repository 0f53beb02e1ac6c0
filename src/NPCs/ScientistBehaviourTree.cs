/*
 * While the scientist is not dead, it walks to the lab only once ScientistTreated is set and the
 * time loop has reached 480; otherwise the single inner branch fails and the agent gets no new
 * destination.
 */
using System.Collections.Generic;
using NPCs.ScheduleNodes;
using NPCs.BehaviourTree;
using UnityEngine;
using UnityEngine.AI;

namespace NPCs
{
    public class ScientistBehaviourTree : BehaviourTree.Tree
    {
        public Transform wpLab;
        protected override Node SetupTree()
        {
            NavMeshAgent agent = gameObject.GetComponent<NavMeshAgent>();

            Node rootNode = new Sequence(new List<Node>
            {
                new CheckAlive("Scientist"),
                new Selector(new List<Node>
                {
                    new Sequence(new List<Node>
                    {
                        new CheckProgress("ScientistTreated"),
                        new CheckTime(480),
                        new MoveToWaypoint(agent, wpLab)
                    })
                })
            });

            return rootNode;
        }
    }
}
