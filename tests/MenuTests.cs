/*
 * Drives the main menu from program start. Commands.Start launches at the Intro screen,
 * Run("show") returns a text listing of the current screen with hidden and focused markers, and
 * "click" and "nav" commands act on named controls. The tests cover a new game and its scene
 * loading, saving on quit, Continue, a corrupt save, the options, controls and credits screens.
 * Some tests call Commands.Start more than once to restart, with the file at SavePath carrying
 * progress between runs.
 */
using System.IO;
using Example;
using Progress;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class MenuTests : World
    {
        [Fact]
        public void IntroComesUpSilentlyAndHidesContinueWithoutSave()
        {
            Commands.Start();

            var screen = Run("show");
            Assert.StartsWith("screen Intro", screen);
            Assert.Contains("ButtonContinue (hidden)", screen);
            Assert.Equal(0, Count("mainmenu_buttonclick"));
        }

        [Fact]
        public void StartGameLoadsTheGameplayScenesAndStartsNewProgress()
        {
            Commands.Start();
            var loadedAtManualAwake = false;
            // Records whether the Inventory scene is already loaded at the moment OnManualAwake
            // fires, so the check below shows the event comes after loading.
            GameEvents.Instance.OnManualAwake += () => loadedAtManualAwake = SceneManager.GetSceneByName("Inventory").isLoaded;
            // Timing: 0.4 s after the clicks the station scene is not yet loaded. By 0.9 s it,
            // DialogueSystem and Inventory all are, and the finish message has been logged once.
            Run("click ButtonStart", "click ButtonStartGame", "wait 0.4");
            Assert.False(SceneManager.GetSceneByName("SpaceStationPrototype").isLoaded);

            Run("wait 0.5");

            Assert.True(SceneManager.GetSceneByName("SpaceStationPrototype").isLoaded);
            Assert.True(SceneManager.GetSceneByName("DialogueSystem").isLoaded);
            Assert.True(SceneManager.GetSceneByName("Inventory").isLoaded);
            Assert.Equal(1, Count("Scenes finished loading"));
            Assert.True(loadedAtManualAwake);
            Assert.True(ProgressTracker.Instance.HasKnowledge(Knowledge.ALWAYS_TRUE));
            Assert.False(ProgressTracker.Instance.HasKnowledge(Knowledge.MetTheEngineer));
            Assert.DoesNotContain("screen", Run("show"));
        }

        [Fact]
        public void ContinueImportsTheSavedKnowledgeAndQuitSaves()
        {
            Commands.Start();
            Run("click ButtonStart", "click ButtonStartGame", "wait 1");
            ProgressTracker.Instance.UnlockKnowledge(Knowledge.MetTheEngineer);
            Run("quit");
            Assert.True(Host.QuitRequested);
            Assert.True(File.Exists(SavePath));

            Commands.Start();
            // Quitting from the menu on the second run must leave the save in place, since the
            // third run still offers Continue and is not a new game.
            Run("click ButtonQuit");

            Commands.Start();
            Assert.DoesNotContain("ButtonContinue (hidden)", Run("show"));
            Assert.False(SaveSystem.Instance.IsNewGame());
            Run("click ButtonContinue", "wait 1");

            Assert.True(ProgressTracker.Instance.HasKnowledge(Knowledge.MetTheEngineer));
        }

        [Fact]
        public void QuitButtonEndsTheProgramWithoutSavingAnUnstartedGame()
        {
            Commands.Start();
            // Even after 121 s on the menu, quitting without having started a game writes no save.
            Run("wait 121", "click ButtonQuit");

            Assert.True(Host.QuitRequested);
            Assert.False(File.Exists(SavePath));
        }

        [Fact]
        public void BrokenSaveIsLoggedAndStartsAsWithNone()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
            // Unparseable content is logged once as broken and treated as no save, so Continue
            // stays hidden.
            File.WriteAllText(SavePath, "{broken");

            Commands.Start();

            Assert.Equal(1, Count("seems to be broken"));
            Assert.Contains("ButtonContinue (hidden)", Run("show"));
        }

        [Fact]
        public void OptionsSlidersFollowAudioSettingsAndApplySetsTheResolution()
        {
            Commands.Start();
            var settings = Run("click ButtonOptions", "show");
            Assert.Contains("Music = 0.50", settings);
            Assert.Contains("ToggleFullscreen = True", settings);

            // One left step lowers Music from 0.50 to 0.4 and one right step sets SFX to 0.6, and
            // the FMOD Music bus takes the new music volume.
            Run("nav down", "nav left", "nav down", "nav right");
            Assert.Equal(0.4f, AudioSettings.GetInstance().MusicVolume, 3);
            Assert.Equal(0.6f, AudioSettings.GetInstance().SFXVolume, 3);
            FMODUnity.RuntimeManager.GetBus("bus:/Music").getVolume(out var music);
            Assert.Equal(0.4f, music, 3);

            // Three steps down focus the dropdown at 1920x1080, and one step up lands on the
            // fullscreen toggle, so the toggle sits directly above the dropdown.
            Run("nav down", "nav down", "nav down");
            Assert.Contains("DropdownResolutions = 1920x1080 [focused]", Run("show"));
            Run("nav up");
            Assert.Contains("ToggleFullscreen = True [focused]", Run("show"));

            Run("click ToggleFullscreen", "click DropdownResolutions 1280x720", "click ButtonApply");
            Assert.Equal(1, Count("Resolution set to 1280x720, fullscreen False"));
            Assert.StartsWith("screen Intro", Run("show"));
        }

        [Fact]
        public void ControlsAndSettingsLeadToEachOtherAndKeepFocusOnTheTwoButtons()
        {
            Commands.Start();
            // Repeated nav down stops on ButtonClose and repeated nav up stops on ButtonSettings,
            // so focus stays on these two buttons.
            Run("click ButtonOptions", "click ButtonControls", "nav down", "nav down", "nav down");
            Assert.Contains("ButtonClose [focused]", Run("show"));
            Run("nav up", "nav up");
            Assert.Contains("ButtonSettings [focused]", Run("show"));

            Assert.StartsWith("screen Settings", Run("click ButtonSettings", "show"));
        }

        [Fact]
        public void AboutPlaysCreditsMusicAndCloseReturnsWithMenuMusic()
        {
            Commands.Start();
            // About starts the credits music once, and the Licenses round trip starts it no
            // further time. Close stops it and brings the main menu music's start count to two.
            Assert.StartsWith("screen Credits", Run("click ButtonAbout", "show"));
            Assert.Equal(1, Count("start event:/Music/credits_music"));
            Assert.StartsWith("screen Licenses", Run("click ButtonLicenses", "show"));
            Assert.StartsWith("screen Credits", Run("click ButtonCredits", "show"));

            Assert.StartsWith("screen Intro", Run("click ButtonClose", "show"));
            Assert.Equal(1, Count("stop event:/Music/credits_music"));
            Assert.Equal(2, Count("start event:/Music/mainmenu_music"));
        }
    }
}
