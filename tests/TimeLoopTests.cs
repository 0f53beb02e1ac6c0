/*
 * Tests for the time loop: counting in scaled time, the clock display, fast-forward while Wait is
 * held, the pause and main menus, the explosion at the end of a loop with its station reload, and
 * periodic saving. Loop fetches the singleton again on each access, so after a reload it returns
 * the new manager, while a stored reference keeps the old one. Clock looks up a CanvasGroup by
 * object name and gives null when none matches.
 */
using System.IO;
using Example;
using Progress;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class TimeLoopTests : World
    {
        static TimeloopManager Loop => TimeloopManager.GetInstance();
        static CanvasGroup Clock(string name) => System.Array.Find(GameObject.FindObjectsOfType<CanvasGroup>(), g => g.name == name);

        [Fact]
        public void LoopCountsScaledTimeAndTheClockShowsOneMinuteALoopSecond()
        {
            StartGame();
            var start = Loop.currentTime;

            Run("wait 65");

            Assert.Equal(start + 65, Loop.currentTime, 1);
            // If the loop starts at 0, then (int)65 % 60 = 5, so the display must contain
            // "RunningClock: 12:05".
            Assert.Contains($"RunningClock: 12:0{(int)(start + 65) % 60}", Run("show"));
        }

        [Fact]
        public void HoldingWaitFastForwardsAndCrossfadesTheClocks()
        {
            StartGame();
            Run("Wait", "wait 0.2");
            // Holding Wait sets the time scale to 5 and crossfades the clocks: the fast-forward
            // clock is fully opaque and the running clock is hidden.
            Assert.Equal(5f, Time.timeScale);
            Assert.Equal(1f, Clock("TimeForward").alpha);
            Assert.Equal(0f, Clock("TimeRunning").alpha);

            // 0.6 s after Wait is released, the time scale is back to 1 and the running clock is
            // fully shown again.
            Run("release Wait", "wait 0.6");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(1f, Clock("TimeRunning").alpha);
        }

        [Fact]
        public void FastForwardDoesNothingWhilePaused()
        {
            StartGame();
            // Because Pause comes first, the later Wait has no effect: the time scale stays 1 and
            // the state stays Paused.
            Run("Pause", "Wait", "wait 0.2");

            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(TimeloopManager.TimeloopState.Paused, Loop.gameState);
        }

        [Fact]
        public void PauseFreezesTheLoopAndContinueReturnsToTheStateBefore()
        {
            StartGame();
            // Pausing while fast-forwarding freezes currentTime for the whole two second wait and
            // turns off automatic physics simulation.
            Run("Wait", "Pause");
            var frozen = Loop.currentTime;
            Run("wait 2");
            Assert.Equal(frozen, Loop.currentTime);
            Assert.False(Physics.autoSimulation);
            Assert.StartsWith("screen Pause", Run("show"));

            // Options opens the settings screen, and Apply goes back to the pause screen rather
            // than into the game.
            Assert.StartsWith("screen Settings", Run("click ButtonOptions", "show"));
            Assert.StartsWith("screen Pause", Run("click ButtonApply", "show"));

            // Continue returns to the state held before the pause, which here is FastForward; time
            // moves again and no menu screen is left showing.
            Run("click ButtonContinue", "wait 1");
            Assert.Equal(TimeloopManager.TimeloopState.FastForward, Loop.gameState);
            Assert.True(Loop.currentTime > frozen);
            Assert.DoesNotContain("screen", Run("show"));
        }

        [Fact]
        public void MainMenuFromPauseSavesUnloadsAndShowsContinue()
        {
            StartGame();
            Run("Pause", "click ButtonMainMenu", "wait 1");

            // Going to the main menu writes the save and unloads both the station and inventory
            // scenes; the intro screen then lists the continue button without the hidden marker.
            Assert.True(File.Exists(SavePath));
            Assert.False(SceneManager.GetSceneByName("SpaceStationPrototype").isLoaded);
            Assert.False(SceneManager.GetSceneByName("Inventory").isLoaded);
            Assert.True(GameObject.FindObjectOfType<MainMenuManager>().dummyCamera.enabled);
            var intro = Run("show");
            Assert.StartsWith("screen Intro", intro);
            Assert.DoesNotContain("ButtonContinue (hidden)", intro);
        }

        [Fact]
        public void LoopEndExplodesAndReloadsTheStationKeepingKnowledge()
        {
            StartGame();
            ProgressTracker.Instance.UnlockKnowledge(Knowledge.MetTheOverseer);
            var firstLoop = Loop;
            // Setting the duration to one second past the current time makes the loop end during
            // the next 1.1 s wait.
            firstLoop.Set("duration", firstLoop.currentTime + 1);
            var vfx = GameObject.FindObjectOfType<Boomer>().transform.Find("TimeResetVFX").gameObject;

            Run("wait 1.1");
            Assert.Equal("Looping", InputMap);
            // Once the loop has ended and the input map is Looping, a fast-forward request leaves
            // the time scale at 1.
            GameEvents.Instance.FastForwardTimeloop();
            Assert.Equal(1f, Time.timeScale);
            // About 5 s later the reset effect is active and the camera view point sits exactly on
            // the Boomer.
            Run("wait 5.1");
            Assert.True(vfx.activeSelf);
            Assert.Equal(Vector3.zero, Camera.main.GetComponent<CameraControl>().cameraPlayerView.position - GameObject.FindObjectOfType<Boomer>().transform.position);

            Run("wait 10.1");
            // Unity compares a destroyed object as equal to null, which shows the old manager was
            // destroyed; the new manager starts below one second, the log shows a second "Scenes
            // finished loading", and the unlocked knowledge is kept.
            Assert.True(firstLoop == null);
            Assert.NotSame(firstLoop, Loop);
            Assert.True(Loop.currentTime < 1);
            Assert.Equal(2, Count("Scenes finished loading"));
            Assert.Equal("Player", InputMap);
            Assert.True(ProgressTracker.Instance.HasKnowledge(Knowledge.MetTheOverseer));
        }

        [Fact]
        public void SaveSystemWritesTheSaveEverySaveInterval()
        {
            StartGame();
            // No save exists after 100 s but one does by 120 s, so the save interval falls between
            // the two, and the file holds a "keys" entry.
            Run("wait 100");
            Assert.False(File.Exists(SavePath));

            Run("wait 20");
            Assert.True(File.Exists(SavePath));
            Assert.Contains("\"keys\"", File.ReadAllText(SavePath));
        }
    }
}
