using System;
using System.Collections.Generic;
using InteractionSystem;
using InteractionSystem.GUI;
using InteractionSystem.GUI.Option;
using InteractionSystem.ObjectInteraction;
using InventorySystem;
using InventorySystem.UI;
using Journal;
using NPCs;
using NPCs.BehaviourTree;
using NPCs.TestNPC;
using Progress;
using TMPro;
using UI.Journal;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using static Example.Inspector;

namespace Example
{
    /// <summary>
    /// The gameplay scenes: the station, the dialogue system and the inventory, with the field values an
    /// inspector would hold.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>Past the NPC schedules' latest time (600 s): 13 in-game hours.</summary>
        public const float LoopSeconds = 780;
        public const int GroundLayer = 8;

        static TextMeshProUGUI Text(string name, Transform parent, string text = "", Vector3 position = default)
        {
            var t = Make(name, parent, position, true).Add<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        static Image Picture(string name, Transform parent, Vector3 position = default) => Make(name, parent, position, true).Add<Image>();

        static Item ItemAsset(string name) => Resources.Load<Item>("Items/" + name);

        static Transform Point(string name, Vector3 position, float yaw = 0)
        {
            var t = Make(name, null, position).transform;
            t.rotation = Quaternion.Euler(0, yaw, 0);
            return t;
        }

        static void Station()
        {
            var timeloop = Make("TimeloopManager");
            timeloop.tag = "TimeloopManager";
            timeloop.Add<TimeloopManager>().Set("duration", LoopSeconds);
            Make("EventSystem").Add<EventSystem>();
            new GameObject("SkyBox").Add<SkyBoxController>().skyboxMaterial = new Material { name = "SpaceSkybox" };

            var floor = Make("Floor", null, new Vector3(0, -0.5f, 0));
            floor.layer = GroundLayer;
            floor.Add<BoxCollider>().size = new Vector3(200, 1, 200);

            var hud = Make("HUD", null, default, true);
            hud.Add<Canvas>();
            var clock = Make("Clock", hud.transform, default, true);
            var running = Make("TimeRunning", clock.transform, default, true);
            running.Add<CanvasGroup>();
            Text("RunningClock", running.transform);
            var forward = Make("TimeForward", clock.transform, default, true);
            forward.Add<CanvasGroup>();
            Text("ForwardClock", forward.transform);
            clock.Add<InGameTime>().Set("timeloopRunning", running).Set("timeloopForward", forward);

            var camera = Make("Main Camera", null, new Vector3(0, 72, -70));
            camera.tag = "MainCamera";
            camera.transform.rotation = Quaternion.Euler(45, 0, 0);
            camera.Add<Camera>();
            var cameraControl = camera.Add<CameraControl>();

            var player = Player(camera);
            cameraControl.cameraPlayerView = player.transform.Find("ViewPoint");

            var boomer = Make("Boomer", null, new Vector3(0, 1, 30));
            Make("TimeResetVFX", boomer.transform).SetActive(false);
            boomer.Add<Boomer>().Set("playerCameraControl", camera).Set("currentLocation", Make("ExplosionView").transform);

            Interaction(hud.transform);
            Interactables();
            Npcs(player.transform);
            Pieces();
            JournalHolder(hud.transform);
        }

        /// <summary>The player, with its input actions each bound to its InputManager method, as the PlayerInput's events would be.</summary>
        static GameObject Player(GameObject camera)
        {
            var player = Make("Player", null, new Vector3(0, 1, 0));
            player.tag = "Player";
            Make("ViewPoint", player.transform, new Vector3(0, 1, 0));
            player.Add<CharacterController>();
            player.Add<Animator>();
            var input = player.Add<PlayerInput>();
            input.actions = Resources.Load<InputActionAsset>("Input/PlayerControls");
            input.defaultActionMap = "Player";
            var manager = player.Add<InputManager>();
            input.onActionTriggered += context =>
            {
                var method = typeof(InputManager).GetMethod(context.action.name == "Move" ? "ReadMovement" : context.action.name);
                try { method.Invoke(manager, new object[] { context }); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
            };
            player.Add<PlayerLocomotion>();
            player.Add<PlayerManager>();
            player.Add<obstaclePush>();
            player.Add<Interactor>();
            return player;
        }

        static void Interaction(Transform canvas)
        {
            var hint = Host.Prefab("HintModal");
            hint.Add<HintModal>();
            Text("HintText", hint.transform, "Interact");

            var options = Host.Prefab("OptionsModal");
            var background = Picture("Background", options.transform);
            OptionButton Option(string name, Vector3 position)
            {
                var button = Make(name, options.transform, position, true);
                Picture("Icon", button.transform);
                var text = Text("Text", button.transform);
                Picture("Background", text.transform);
                return button.Add<OptionButton>();
            }
            var top = Option("Top", new Vector3(0, 100));
            var bottom = Option("Bottom", new Vector3(0, -100));
            var left = Option("Left", new Vector3(-100, 0));
            var right = Option("Right", new Vector3(100, 0));
            var rejected = Text("InteractionRejected", options.transform, "Not possible right now.", new Vector3(0, 150)).gameObject;
            var modal = options.Add<OptionsModal>().Set("top", top).Set("bottom", bottom).Set("left", left).Set("right", right)
                .Set("textTop", top.GetComponentInChildren<TextMeshProUGUI>()).Set("textBottom", bottom.GetComponentInChildren<TextMeshProUGUI>())
                .Set("textLeft", left.GetComponentInChildren<TextMeshProUGUI>()).Set("backgroundImage", background).Set("InteractionRejected", rejected);
            foreach (var sprite in new[] { "BgTopOpen", "BgAllOpen", "BgLeftTopRightOpen", "BgTopBottomOpen", "BgTopRightOpen" })
                modal.Set(sprite, new Sprite { name = sprite });

            var manager = Make("InteractionManager");
            var gui = manager.Add<InteractionGUIHandler>();
            gui.hintPrefab = hint.GetComponent<HintModal>();
            gui.optionsPrefab = modal;
            manager.Add<InteractionManager>();
        }

        static T Interactable<T>(string name, Vector3 position) where T : Interactable
        {
            var go = Make(name, null, position);
            go.Add<BoxCollider>();
            var interactable = go.Add<T>();
            go.GetComponent<Outline>().enabled = false;
            return interactable;
        }

        static List<InteractionScenario> Scenarios(params InteractionScenario[] scenarios) => new List<InteractionScenario>(scenarios);

        static void Interactables()
        {
            Interactable<StaticInteractable>("StorageBox", new Vector3(5, 0.5f, 0)).Set("tryOtherScenarios", true).Set("basicInteractionTooltip", "Read label")
                .Set("useScenarios", Scenarios(new InteractionScenario
                {
                    requiredItem = ItemAsset("Locker Key"), consumesItem = true, gainedItem = ItemAsset("Replacement Part"),
                    triggeredObjectState = ObjectState.FixedStorageBox,
                    positiveText = "The key fits. Inside lies a replacement part.", negativeText = "It is locked. A key would help."
                }))
                .Set("basicScenarios", Scenarios(new InteractionScenario
                {
                    unlockedKnowledge = Knowledge.BrokenDriveCorePart, positiveText = "A label reads: drive core part, broken."
                }))
                .Set("inspectScenarios", Scenarios(new InteractionScenario
                {
                    oneTime = true, gainedItem = ItemAsset("Sedative"), positiveText = "Behind the box lies a sedative."
                }));

            Interactable<DoorInteractable>("Door", new Vector3(-5, 1, 0)).Set("isLocked", true).Set("basicInteractionTooltip", "Open")
                .Set("basicScenarios", Scenarios(new InteractionScenario { positiveText = "The door slides open." }))
                .Set("inspectScenarios", Scenarios(new InteractionScenario { positiveText = "A heavy door with a keypad." }));

            var exit = new InteractionScenario { positiveText = "You leave the station." };
            exit.onPositiveInteraction = new UnityEngine.Events.UnityEvent();
            exit.onPositiveInteraction.AddListener(ExitGame.ExitTheGame);
            Interactable<StaticInteractable>("EscapePod", new Vector3(0, 1, -20)).Set("basicInteractionTooltip", "Launch").Set("basicScenarios", Scenarios(exit));
        }

        static NPCDefinition Npc(string name, Vector3 position, string story, params SerializeItemEntry[] neededItems)
        {
            var npc = Interactable<NpcInteractable>(name, position).gameObject;
            npc.Add<NPCDefinition>().Set("name", name).Set("deathKnowledge", name + "IsDead").Set("neededItems", neededItems);
            npc.Add<DialogueTrigger>().Set("inkJson", Resources.Load<TextAsset>("Dialogue/" + story));
            var agent = npc.Add<NavMeshAgent>();
            var locomotion = npc.Add<NPCLocomotion>();
            locomotion.agent = agent;
            locomotion.animator = npc.Add<Animator>();
            return npc.GetComponent<NPCDefinition>();
        }

        static void Npcs(Transform player)
        {
            var engineer = Npc("Engineer", new Vector3(-10, 1, 10), "engineer", new SerializeItemEntry { itemID = 1, startTime = 0 }).gameObject.Add<EngineerBehaviourTree>();
            engineer.wpsPatrol = new[] { Point("EngineerPatrol1", new Vector3(-10, 1, 10), 90), Point("EngineerPatrol2", new Vector3(-20, 1, 10), 270) };
            engineer.wpCommunication = Point("Communication", new Vector3(-30, 1, 20));
            engineer.wpWorkshop = Point("Workshop", new Vector3(-30, 1, 0));
            engineer.wpAICore = Point("AICore", new Vector3(0, 1, 40));

            var overseer = Npc("Overseer", new Vector3(10, 1, 10), "overseer").gameObject.Add<OverseerBehaviourTree>();
            overseer.wpStorageEntrance = Point("StorageEntrance", new Vector3(20, 1, 0));
            overseer.wpEscapePodEntrance = Point("EscapePodEntrance", new Vector3(0, 1, -18));
            overseer.wpAICore = Point("AICoreInside", new Vector3(2, 1, 40));
            overseer.wpAICoreEntrance = Point("AICoreEntrance", new Vector3(2, 1, 35));

            Npc("Scientist", new Vector3(0, 1, 15), "scientist", new SerializeItemEntry { itemID = 3, startTime = 0 }).gameObject.Add<ScientistBehaviourTree>()
                .wpLab = Point("Lab", new Vector3(15, 1, 25));

            Npc("Larry", new Vector3(-5, 1, -8), "larry").gameObject.Add<MinorNPCBehaviourTree1>()
                .wpsPatrol = new[] { Point("LarryPatrol1", new Vector3(-5, 1, -8)), Point("LarryPatrol2", new Vector3(-15, 1, -8)), Point("LarryPatrol3", new Vector3(-15, 1, -15)) };

            var testNpc = Make("TestNPC", null, new Vector3(40, 1, 40));
            var tree = testNpc.Add<TestNPCBehaviourTree>();
            tree.npc = testNpc.Add<NavMeshAgent>();
            tree.waypoints = new[] { Point("TestPoint0", new Vector3(40, 1, 45)), Point("TestPoint1", new Vector3(45, 1, 45)), Point("TestPoint2", new Vector3(45, 1, 40)) };

            var follower = Make("Follower", null, new Vector3(3, 1, -5));
            var pathing = follower.Add<Pathing>();
            pathing.navigation = follower.Add<NavMeshAgent>();
            pathing.follow = true;
            pathing.player = player;

            Make("ScientistState").Add<ScientistState>();
        }

        /// <summary>The smaller pieces: scanner, folding panel, end screen, zoom box, crate and the old-input rig.</summary>
        static void Pieces()
        {
            var scanner = Interactable<StaticInteractable>("Scanner", new Vector3(8, 1, 8));
            scanner.gameObject.Add<Animator>();
            var scan = scanner.gameObject.Add<TriggerScanAnim>();
            var scenario = new InteractionScenario { positiveText = "The scanner starts.", onPositiveInteraction = new UnityEngine.Events.UnityEvent() };
            scenario.onPositiveInteraction.AddListener(scan.InteractWithScanner);
            scanner.Set("basicInteractionTooltip", "Scan").Set("basicScenarios", Scenarios(scenario));

            var panel = Make("FoldingPanel", null, new Vector3(-8, 1, 8));
            panel.Add<Animator>();
            panel.Add<TriggerFoldAnim>();

            var end = Make("EndSequence");
            end.tag = "EndSequence";
            end.Add<EndScreen>().Set("prefab", Host.Prefab("WinCircuits"));

            var zoomBox = Make("ZoomBox", null, new Vector3(0, 1, -10));
            var box = zoomBox.Add<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(6, 4, 6);
            zoomBox.Add<ZoomBoxProperties>().Set("zoom", 8f);

            var crate = Make("Crate", null, new Vector3(0, 0.5f, 5));
            crate.Add<BoxCollider>();
            crate.Add<Rigidbody>().mass = 2;

            var rig = Make("FirstPersonRig", null, new Vector3(60, 1, 0));
            var movement = rig.Add<PlayerMovement>();
            movement.controller = rig.Add<CharacterController>();
            movement.groundCheck = Make("GroundCheck", rig.transform, new Vector3(0, -1, 0)).transform;
            movement.groundMask = 1 << GroundLayer;
            movement.playerControls = new InputAction("Look");
            var look = Make("Look", rig.transform, new Vector3(0, 0.8f, 0)).Add<MouseLook>();
            look.mouseSensitivity = 100;
            look.playerBody = rig.transform;
        }

        static void JournalHolder(Transform canvas)
        {
            var journal = Host.Prefab("Journal");
            var characters = Make("Characters", journal.transform, default, true);
            var view = characters.Add<CharacterView>()
                .Set("npcName", Text("NpcName", characters.transform)).Set("npcDescription", Text("NpcDescription", characters.transform))
                .Set("characterInfo", Text("CharacterInfo", characters.transform)).Set("npcCurrentStatus", Text("NpcStatus", characters.transform))
                .Set("npcCurrentStatusImage", Picture("StatusImage", characters.transform)).Set("npcCurrentPortraitImage", Picture("PortraitImage", characters.transform))
                .Set("statusDeath", new Sprite { name = "StatusDeath" }).Set("statusAlive", new Sprite { name = "StatusAlive" })
                .Set("statusUnknown", new Sprite { name = "StatusUnknown" }).Set("columns", 2).Set("padding", 10f);
            var portraits = new List<CharacterPortrait>();
            for (int i = 0; i < 4; i++)
            {
                var portrait = Make("Portrait" + i, characters.transform, new Vector3(-300 + 200 * (i % 2), 100 - 200 * (i / 2)), true);
                var highlight = Picture("Highlight", portrait.transform);
                highlight.gameObject.SetActive(false);
                portraits.Add(portrait.Add<CharacterPortrait>().Set("textObject", Text("PortraitName", portrait.transform))
                    .Set("imageObject", Picture("PortraitImage", portrait.transform)).Set("highlightObject", highlight));
            }
            view.Set("characterPortaits", portraits);

            var traces = Make("Traces", journal.transform, default, true);
            var traceRow = Host.Prefab("TraceRow");
            var rowHighlight = Picture("Highlight", traceRow.transform);
            rowHighlight.gameObject.SetActive(false);
            traceRow.Add<TraceGui>().Set("textObject", Text("TraceTitle", traceRow.transform)).Set("highlightObject", rowHighlight);
            var entryRow = Host.Prefab("TraceEntryRow");
            entryRow.Add<TraceEntryGui>().Set("textObject", Text("EntryText", entryRow.transform));
            traces.Add<TracesBodyGUI>().Set("tracePrefab", traceRow.GetComponent<TraceGui>()).Set("subTracePrefab", entryRow.GetComponent<TraceEntryGui>())
                .Set("traceContent", Make("TraceContent", traces.transform, default, true))
                .Set("traceEntryContent", Make("TraceEntryContent", traces.transform, default, true));

            Make("JournalManager", canvas, default, true).Add<JournalManager>().Set("prefab", journal);
        }

        static void DialogueSystem()
        {
            var canvas = Make("DialogueCanvas", null, default, true);
            canvas.Add<Canvas>();
            var panel = Make("DialoguePanel", canvas.transform, default, true);
            var textBox = Make("TextBox", panel.transform, default, true);
            var speaker = Text("Speaker", textBox.transform);
            var line = Text("Line", textBox.transform);
            var scrollView = Make("ScrollView", panel.transform, default, true);
            scrollView.Add<ScrollRect>();
            scrollView.Add<Image>();
            Make("Scrollbar Vertical", scrollView.transform, default, true);
            var choiceBox = Make("ChoiceBox", scrollView.transform, default, true);
            var choices = new GameObject[6];
            for (int i = 0; i < choices.Length; i++)
            {
                choices[i] = Text("Choice" + i, choiceBox.transform, "", new Vector3(0, -40 * i)).gameObject;
                choices[i].Add<Button>();
                choices[i].Add<DialogueChoiceButton>();
                choices[i].Add<KeepDialogueSelection>();
            }
            var manager = panel.Add<DialogueManager>()
                .Set("loadGlobalsJSON", Resources.Load<TextAsset>("Dialogue/globals")).Set("dialogueScrollView", scrollView)
                .Set("personName", speaker).Set("dialogueText", line).Set("dialogueTextBox", textBox).Set("dialogueBox", choiceBox);
            manager.choices = choices;

            var notification = Make("Notification", canvas.transform, default, true);
            Text("NotificationText", notification.transform);
            Make("NotificationGUI", canvas.transform, default, true).Add<DialogueNotificationGUI>().Set("notificationUI", notification).pauseinfo =
                new DialoguePauseInfo { normalPause = 0.03f, spacePause = 0.05f, commaPause = 0.2f, dotPause = 0.3f };
        }

        static void Inventory()
        {
            var canvas = Make("InventoryCanvas", null, default, true);
            canvas.Add<Canvas>();
            var window = Make("InventoryUI", canvas.transform, default, true);
            var ui = window.Add<InventoryUI>().Set("itemName", Text("ItemName", window.transform)).Set("itemDescription", Text("ItemDescription", window.transform));

            var frame = Host.Prefab("ItemFrame");
            var frameImage = frame.Add<Image>();
            frame.Add<ItemFrame>().Set("itemImage", frameImage);
            Make("Slider", window.transform, default, true).Add<ItemSliderView>().Set("padding", 10f).Set("centerVerticalOffset", 20f).prefab = frame.GetComponent<ItemFrame>();

            var held = Make("HeldItem", canvas.transform, default, true);
            held.Add<ActiveItem>().Set("imageIcon", Picture("HeldItemIcon", held.transform));

            Make("Inventory").Add<InventoryManager>().Set("inventoryUI", ui);
            foreach (var item in InventoryCatalog.AllItems)
            {
                item.icon = item.icon ?? new Sprite { name = item.itemName };
                Make(item.itemName + " Controller").Add<ItemController>().Set("item", item);
            }
            Make("InventoryDebugger").Add<InventoryDebugger>().Set("itemForPlayer", ItemAsset("Sedative"));
        }
    }
}
