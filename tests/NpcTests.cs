/*
 * Checks NPC behaviour in the running game and the behaviour tree building blocks on their own.
 * Game tests start play, move time either by waiting with Run or by writing
 * TimeloopManager.currentTime directly, and compare NavMeshAgent destinations or transforms
 * against named waypoint objects. Story flags set on ProgressTracker beforehand pick which
 * schedule branch runs. The composite tests use the Fixed leaf, and the schedule node tests
 * evaluate single nodes against live progress, time and animator state.
 */
using System.Collections.Generic;
using Example;
using NPCs.BehaviourTree;
using NPCs.ScheduleNodes;
using Progress;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests
{
    public class NpcTests : World
    {
        static NavMeshAgent Agent(string npc) => Find(npc).GetComponent<NavMeshAgent>();
        static Vector3 Point(string name) => Find(name).position;
        static TimeloopManager Loop => TimeloopManager.GetInstance();

        /// <summary>A leaf that always answers the same.</summary>
        class Fixed : Node
        {
            readonly Nodestate answer;
            /// <summary>
            /// Incremented on each Evaluate, so a zero after a composite has run shows that
            /// composite stopped before reaching this leaf.
            /// </summary>
            public int evaluated;
            public Fixed(Nodestate answer) { this.answer = answer; }
            public override Nodestate Evaluate() { evaluated++; return answer; }
        }

        [Fact]
        public void EngineerPatrolsWaitingThirtySecondsFacingEachPoint()
        {
            StartGame();
            // Traced timing: at 28 s the Engineer stands on the first patrol point facing 90
            // degrees. By 34 s it stands on the second, facing 270.
            Run("wait 28");
            Assert.Equal(Point("EngineerPatrol1"), Find("Engineer").position);
            Assert.Equal(90f, Find("Engineer").eulerAngles.y, 1);

            Run("wait 6");
            Assert.Equal(Point("EngineerPatrol2"), Find("Engineer").position);
            Assert.Equal(270f, Find("Engineer").eulerAngles.y, 1);
        }

        [Fact]
        public void EngineerWithThePartsRepairsTheCommunicationThenGoesToTheWorkshop()
        {
            StartGame();
            // With the parts, the Engineer reaches the communication array by 7 s. The repair
            // completes between 7 and 17.2 s, after which the Engineer heads for the workshop.
            ProgressTracker.Instance.SetState(ObjectState.EngineerReceivedParts, true);
            Run("wait 7");
            Assert.Equal(Point("Communication"), Find("Engineer").position);
            Assert.False(ProgressTracker.Instance.GetState(ObjectState.FixedCommunication));

            Run("wait 10.2");
            Assert.True(ProgressTracker.Instance.GetState(ObjectState.FixedCommunication));
            Assert.Equal(Point("Workshop"), Agent("Engineer").destination);
        }

        [Fact]
        public void FromSixHundredSecondsTheEngineerAndOverseerGoToTheAiCore()
        {
            StartGame();
            ProgressTracker.Instance.SetState(ObjectState.FixedCommunication, true);
            Loop.currentTime = 600;
            Run("wait 0.1");

            Assert.Equal(Point("AICore"), Agent("Engineer").destination);
            Assert.Equal(Point("AICoreInside"), Agent("Overseer").destination);
        }

        [Fact]
        public void OverseerFollowsTheClockThroughTheStation()
        {
            StartGame();
            Run("wait 0.1");
            // At the start the Overseer's destination is its own position, so it stays put.
            // Writing 240 and then 345 into the clock switches it to each next stop.
            Assert.Equal(Find("Overseer").position, Agent("Overseer").destination);

            Loop.currentTime = 240;
            Run("wait 0.1");
            Assert.Equal(Point("StorageEntrance"), Agent("Overseer").destination);

            Loop.currentTime = 345;
            Run("wait 0.1");
            Assert.Equal(Point("EscapePodEntrance"), Agent("Overseer").destination);
        }

        [Fact]
        public void OverseerWaitsAtTheAiCoreEntranceWithoutTheCommunication()
        {
            StartGame();
            Loop.currentTime = 600;
            Run("wait 0.1");
            // Without FixedCommunication set, the 600 s branch sends the Overseer only to the
            // entrance, not inside as in the earlier test.
            Assert.Equal(Point("AICoreEntrance"), Agent("Overseer").destination);
        }

        [Fact]
        public void TreatedScientistGoesToTheLabFromFourHundredEightySeconds()
        {
            StartGame();
            ProgressTracker.Instance.SetState(ObjectState.ScientistTreated, true);
            Loop.currentTime = 470;
            Run("wait 1");
            Assert.Equal(Find("Scientist").position, Agent("Scientist").destination);

            Loop.currentTime = 480;
            Run("wait 1");
            Assert.Equal(Point("Lab"), Agent("Scientist").destination);
        }

        [Fact]
        public void MinorNpcPatrolsAndTestNpcWalksItsThreeWaypoints()
        {
            StartGame();
            Run("wait 32");
            Assert.Equal(Point("LarryPatrol2"), Agent("Larry").destination);

            Assert.Equal(Point("TestPoint2"), Find("TestNPC").position);
        }

        [Fact]
        public void PathingFollowsThePlayerOrGoesOnceToItsDestination()
        {
            StartGame();
            Run("Move 1 0", "wait 1", "Move 0 0", "wait 3");
            Assert.Equal(Find("Player").position - new Vector3(0, 0, 1), Find("Follower").position);

            // Builds a scene in code: a Walker whose Pathing is wired by hand to its own agent and
            // to a goal at (7, 0, 0), which it must reach within 3 s.
            Host.RegisterScene("Once", () =>
            {
                var go = Inspector.Make("Walker");
                var pathing = go.Add<Pathing>();
                pathing.navigation = go.Add<NavMeshAgent>();
                pathing.destination = Inspector.Make("Goal", null, new Vector3(7, 0, 0)).transform;
            });
            Host.LoadScene("Once");
            Run("wait 3");
            Assert.Equal(new Vector3(7, 0, 0), Find("Walker").position);
        }

        [Fact]
        public void ADeadNpcStopsItsTree()
        {
            StartGame();
            // Uses the string overload of SetState. With the Engineer dead, its tree does not
            // drive it to the AI core at 600 s.
            ProgressTracker.Instance.SetState("EngineerIsDead", true);
            Loop.currentTime = 600;
            Run("wait 0.1");

            Assert.NotEqual(Point("AICore"), Agent("Engineer").destination);
        }

        [Fact]
        public void SelectorSequenceAndInverterKeepTheirRules()
        {
            var success = new Fixed(Nodestate.SUCCESS);
            var failure = new Fixed(Nodestate.FAILURE);
            var running = new Fixed(Nodestate.RUNNING);
            var later = new Fixed(Nodestate.SUCCESS);

            // Selector: the first non-failing child decides. Failure then success yields SUCCESS
            // without evaluating later, RUNNING is passed up, and an empty list fails.
            Assert.Equal(Nodestate.SUCCESS, new Selector(new List<Node> { failure, success, later }).Evaluate());
            Assert.Equal(0, later.evaluated);
            Assert.Equal(Nodestate.RUNNING, new Selector(new List<Node> { running, later }).Evaluate());
            Assert.Equal(Nodestate.FAILURE, new Selector(new List<Node>()).Evaluate());
            // Sequence: the first non-succeeding child decides, and an empty list succeeds. The
            // shared later counter staying at 0 covers both composites.
            Assert.Equal(Nodestate.FAILURE, new Sequence(new List<Node> { success, failure, later }).Evaluate());
            Assert.Equal(Nodestate.RUNNING, new Sequence(new List<Node> { success, running, later }).Evaluate());
            Assert.Equal(0, later.evaluated);
            Assert.Equal(Nodestate.SUCCESS, new Sequence(new List<Node>()).Evaluate());

            // Inverter makes itself the child's parent, swaps SUCCESS and FAILURE, and leaves
            // RUNNING unchanged.
            var inverter = new Inverter(failure);
            Assert.Same(inverter, failure.parent);
            Assert.Equal(Nodestate.SUCCESS, inverter.Evaluate());
            Assert.Equal(Nodestate.FAILURE, new Inverter(success).Evaluate());
            Assert.Equal(Nodestate.RUNNING, new Inverter(running).Evaluate());
        }

        [Fact]
        public void ScheduleNodesReadAndWriteProgressAndTime()
        {
            StartGame();
            Assert.Equal(Nodestate.FAILURE, new CheckProgress("ScientistWorks").Evaluate());
            Assert.Equal(Nodestate.SUCCESS, new Die("Larry").Evaluate());
            Assert.True(ProgressTracker.Instance.GetState(ObjectState.LarryIsDead));
            Assert.Equal(Nodestate.FAILURE, new CheckAlive("Larry").Evaluate());
            Assert.Equal(Nodestate.SUCCESS, new CheckProgress("LarryIsDead").Evaluate());

            // CheckTime is inclusive: with 100 it fails at 99 and succeeds at exactly 100.
            var time = new CheckTime(100);
            Loop.currentTime = 99;
            Assert.Equal(Nodestate.FAILURE, time.Evaluate());
            Loop.currentTime = 100;
            Assert.Equal(Nodestate.SUCCESS, time.Evaluate());

            var animator = Find("Scanner").GetComponent<Animator>();
            Assert.Equal(Nodestate.SUCCESS, new PlayAnimation(animator, "wave").Evaluate());
            Assert.True(animator.GetBool("wave"));
        }

        [Fact]
        public void MoveToWaypointRunsUntilArrivalThenTurnsToTheWaypoint()
        {
            StartGame();
            var agent = Find("TestNPC").GetComponent<NavMeshAgent>();
            var waypoint = Inspector.Make("Target", null, agent.transform.position + new Vector3(1, 0, 0)).transform;
            waypoint.rotation = Quaternion.Euler(0, 45, 0);
            var move = new MoveToWaypoint(agent, waypoint);

            Assert.Equal(Nodestate.RUNNING, move.Evaluate());
            Assert.Equal(Nodestate.RUNNING, move.Evaluate());
            // The TestNPC's own tree is turned off so it cannot redirect the agent while the node
            // is being tested.
            Find("TestNPC").GetComponent<NPCs.TestNPC.TestNPCBehaviourTree>().enabled = false;
            Run("wait 1");
            Assert.Equal(Nodestate.SUCCESS, move.Evaluate());
            Assert.Equal(45f, agent.transform.eulerAngles.y, 1);

            // A waypoint 0.05 away already counts as reached, so arrival uses a distance tolerance
            // rather than exact equality.
            waypoint.position = agent.transform.position + new Vector3(0.05f, 0, 0);
            Assert.Equal(Nodestate.SUCCESS, new CheckWaypointReached(agent.transform, waypoint).Evaluate());
        }

        [Fact]
        public void LocomotionFollowsTheAgentAndFreezesWhilePaused()
        {
            StartGame();
            var larry = Find("Larry");
            var animator = larry.GetComponent<Animator>();
            Run("wait 30.5");
            Assert.True(animator.GetBool("move"));
            Assert.Equal(Agent("Larry").nextPosition, larry.position);
            Assert.True(new Vector2(animator.GetFloat("velx"), animator.GetFloat("vely")).magnitude > 1);

            // While paused, the position holds across a further second, the animator is disabled
            // and the agent is stopped.
            Run("Pause", "wait 1");
            var frozen = larry.position;
            Run("wait 1");
            Assert.Equal(frozen, larry.position);
            Assert.False(animator.enabled);
            Assert.True(Agent("Larry").isStopped);
        }

        [Fact]
        public void ScientistFinishesSixtySecondsAfterStartingWork()
        {
            StartGame();
            ProgressTracker.Instance.SetState(ObjectState.ScientistWorks, true);
            // ScientistFinished is still false at 59 s and true by 60.2 s after ScientistWorks is
            // set.
            Run("wait 59");
            Assert.False(ProgressTracker.Instance.GetState(ObjectState.ScientistFinished));
            Run("wait 1.2");
            Assert.True(ProgressTracker.Instance.GetState(ObjectState.ScientistFinished));
        }
    }
}
