using InventorySystem;
using Progress;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UIElements;
using static Example.Inspector;

namespace Example
{
    /// <summary>
    /// The scenes as the editor would hold them: the boot scene, the main menu and the gameplay scenes.
    /// </summary>
    public static partial class Scenes
    {
        public static void Register(bool gameplay)
        {
            Host.RegisterScene("Boot", () => Boot(gameplay));
            Host.RegisterScene("MainMenu", MainMenu);
            Host.RegisterScene("SpaceStationPrototype", Station);
            Host.RegisterScene("DialogueSystem", DialogueSystem);
            Host.RegisterScene("Inventory", Inventory);
        }

        /// <summary>What outlives the other scenes, and the starter.</summary>
        static void Boot(bool gameplay)
        {
            var systems = Make("Systems");
            systems.Add<GameEvents>();
            systems.Add<ProgressTracker>();
            systems.Add<TimeLoopSceneManager>();
            systems.Add<SaveSystem>();
            systems.Add<AudioManager>();
            systems.Add<AudioSettings>();
            Make("EventSystem").Add<EventSystem>();
            if (gameplay) Make("GameplayStarter").Add<GameplayStarter>();
            else Make("MenuStarter").Add<MenuStarter>();
        }

        static UIDocument Screen(string name)
        {
            var document = Make(name).Add<UIDocument>();
            document.visualTreeAsset = Resources.Load<VisualTreeAsset>("UI/" + name);
            return document;
        }

        static void MainMenu()
        {
            var menu = Make("MainMenuManager");
            var manager = menu.Add<MainMenuManager>();
            manager.screenIntro = Screen("Intro");
            manager.screenSettings = Screen("Settings");
            manager.screenControls = Screen("Controls");
            manager.screenCredits = Screen("Credits");
            manager.screenLicenses = Screen("Licenses");
            manager.screenPause = Screen("Pause");
            manager.screenStart = Screen("Start");
            manager.transitionizer = Screen("Transition");
            manager.focusableButtonIntro = "ButtonStart";
            manager.focusableButtonPause = "ButtonContinue";
            manager.dummyCamera = Make("DummyCamera").Add<Camera>();

            var navigation = menu.Add<MainMenuNavigationController>();
            navigation.screenSettings = manager.screenSettings;
            navigation.screenControls = manager.screenControls;
            navigation.screenLicenses = manager.screenLicenses;
        }
    }
}
