/*
 * Tests for individual station pieces. Each test either boots into the station or puts the player
 * beside an object through the World helpers. It then drives the game with text commands through
 * Run and checks the resulting Unity state: animator flags, render settings, UI selection, the
 * active input map, the Host log or the save file. World resets Host and gives each test a fresh
 * home folder, so a save file is only present if that test wrote it.
 */
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class PiecesTests : World
    {
        [Fact]
        public void SkyBoxControllerSetsTheSkyboxAtStart()
        {
            StartGame();
            Assert.Equal("SpaceSkybox", RenderSettings.skybox.name);
        }

        [Fact]
        public void ScannerStartsFromItsScenarioAndItsEventsDriveTheMachineSound()
        {
            // The 1.2 unit offset along negative z puts the player within reach of the scanner, so
            // the following Interact command acts on it.
            StandBeside("Scanner", new Vector3(0, 0, -1.2f));
            Run("Interact", "BasicInteraction");
            Assert.True(Find("Scanner").GetComponent<Animator>().GetBool("startScan"));

            // SendMessage calls the named method on every component of the object, which mimics
            // the scanner's animation events: open, close, then open again.
            Find("Scanner").gameObject.SendMessage("OpenMedicalMachine");
            Find("Scanner").gameObject.SendMessage("CloseMedicalMachine");
            Find("Scanner").gameObject.SendMessage("OpenMedicalMachine");
            // Each open logs three cues (parameter set to 1, start, attach to Scanner) and each
            // close logs two (parameter set to 0, stop), so open, close, open gives 3 + 2 + 3 = 8
            // lines in call order; FindAll drops every unrelated log line.
            Assert.Equal(new[] { "[cue] isMedicalMachineOn=1 event:/World/medicalmachine", "[cue] start event:/World/medicalmachine",
                "[cue] event:/World/medicalmachine attached to Scanner", "[cue] isMedicalMachineOn=0 event:/World/medicalmachine",
                "[cue] stop event:/World/medicalmachine", "[cue] isMedicalMachineOn=1 event:/World/medicalmachine",
                "[cue] start event:/World/medicalmachine", "[cue] event:/World/medicalmachine attached to Scanner" },
                Host.Log.FindAll(l => l.Contains("medicalmachine")));
        }

        [Fact]
        public void SpaceUnfoldsThePanel()
        {
            StartGame();
            Run("key Space");
            Assert.True(Find("FoldingPanel").GetComponent<Animator>().GetBool("unfold"));
        }

        [Fact]
        public void ExitGameQuitsAfterOnApplicationQuitSaves()
        {
            StandBeside("EscapePod", new Vector3(0, 0, 1.2f));
            Run("Interact", "BasicInteraction");

            // Both the quit request and the save are checked after the one interaction, so the
            // save must already be written when the quit is recorded.
            Assert.True(Host.QuitRequested);
            Assert.True(File.Exists(SavePath));
        }

        [Fact]
        public void EndScreenCopiesItsPrefabAndItsExitReturnsToTheMenuUnsaved()
        {
            StartGame();
            var end = GameObject.FindGameObjectWithTag("EndSequence");
            var prefab = end.GetComponent<EndScreen>().Get<GameObject>("prefab");
            // The "(Clone)" child shows the end screen placed a copy rather than the prefab
            // itself; the prefab stays active while the copy starts hidden.
            Assert.Equal("WinCircuits(Clone)", end.transform.GetChild(0).name);
            Assert.True(prefab.activeSelf);
            Assert.False(end.transform.GetChild(0).gameObject.activeSelf);
            // Opening the journal first moves input to PlayerJournal, so the check after
            // ExitWinSequence proves the exit restores the Player map.
            Run("OpenJournal");
            Assert.Equal("PlayerJournal", InputMap);

            end.SendMessage("ExitWinSequence");
            Assert.Equal("Player", InputMap);
            Run("wait 1");

            Assert.StartsWith("screen Intro", Run("show"));
            // Leaving through the end screen must not write a save and must unload the station
            // scene.
            Assert.False(File.Exists(SavePath));
            Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("SpaceStationPrototype").isLoaded);
        }

        [Fact]
        public void DialogueSelectionIsPutBackOnTheFirstOption()
        {
            StandBeside("Overseer", new Vector3(0, 0, -1.2f));
            // The three second wait lets the dialogue choices appear, then "nav down" moves the
            // selection to the second choice.
            Run("Interact", "wait 3", "nav down");
            var choices = DialogueManager.GetInstance().choices;
            Assert.Same(choices[1], EventSystem.current.currentSelectedGameObject);

            // Selection is moved to an object outside the dialogue; within 0.1 s it must be back
            // on the first choice.
            EventSystem.current.SetSelectedGameObject(Find("Player").gameObject);
            Run("wait 0.1");
            Assert.Same(choices[0], EventSystem.current.currentSelectedGameObject);
        }
    }
}
