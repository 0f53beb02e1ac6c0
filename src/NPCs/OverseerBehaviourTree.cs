/*
 * Builds the overseer's schedule: while it is not dead, the tree tries time stages from the latest
 * threshold down. At 600 or more it goes to the AI core if communication is fixed, else to the
 * core entrance. From 345 it goes to the escape pod entrance, and from 240 to the storage
 * entrance. Before 240 every branch fails, so no destination is set.
 */
using System.Collections.Generic;
using NPCs.ScheduleNodes;
using NPCs.BehaviourTree;
using UnityEngine;
using UnityEngine.AI;

namespace NPCs
{
    public class OverseerBehaviourTree : BehaviourTree.Tree
    {
        public Transform wpStorageEntrance;

        public Transform wpEscapePodEntrance;

        public Transform wpAICore;

        public Transform wpAICoreEntrance;
        protected override Node SetupTree()
        {
            NavMeshAgent agent = gameObject.GetComponent<NavMeshAgent>();

            // The thresholds have to stay in descending order, because CheckTime succeeds at any
            // time at or past its target: checked first, 240 would also match at 400 and hide the
            // later stages.
            Node rootNode = new Sequence(new List<Node>
            {
                new CheckAlive("Overseer"),
                new Selector(new List<Node>
                {
                    new Sequence(new List<Node>
                    {
                      new CheckTime(600),
                      new Selector(new List<Node>
                      {
                          new Sequence(new List<Node>
                          {
                              new CheckProgress("FixedCommunication"),
                              new MoveToWaypoint(agent, wpAICore)
                          }),
                          new MoveToWaypoint(agent, wpAICoreEntrance)
                      })
                    }),
                    new Sequence(new List<Node>
                    {
                        new CheckTime(345),
                        new MoveToWaypoint(agent, wpEscapePodEntrance)
                    }),
                    new Sequence(new List<Node>
                    {
                        new CheckTime(240),
                        new MoveToWaypoint(agent, wpStorageEntrance)
                    })
                })
            });

            return rootNode;
        }
    }
}
