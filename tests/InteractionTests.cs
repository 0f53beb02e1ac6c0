/*
 * Xunit tests of object interaction: walking near an object, opening the options modal with
 * Interact, and choosing Use, Inspect, basic interaction or Close. Results are checked through the
 * text returned by Run("show"), the input map, the inventory, progress and notifications. Setup
 * goes through the World helpers, and several tests rewrite a component's private scenario fields
 * by name with Set, so part of what is tested is built in the test itself.
 */
using Example;
using InteractionSystem.GUI;
using InventorySystem;
using Progress;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class InteractionTests : World
    {
        /// <summary>
        /// Looked up on every use; it is null when no options modal exists, which is how tests
        /// check that the menu closed or never opened.
        /// </summary>
        static OptionsModal Options => Object.FindObjectOfType<OptionsModal>();

        [Fact]
        public void WalkingNearShowsTheHintAndOutlinesUntilWalkingAway()
        {
            StartGame();
            // Walks right for 0.6 towards the storage box and stops; the hint modal and the red
            // outline are then expected.
            Run("wait 0.5", "Move 1 0", "wait 0.6", "Move 0 0", "wait 0.1");

            var hint = Object.FindObjectOfType<HintModal>();
            var outline = Find("StorageBox").GetComponent<Outline>();
            Assert.NotNull(hint);
            Assert.True(outline.enabled);
            Assert.Equal(new Color(0.86f, 0.15f, 0.15f).r, outline.OutlineColor.r);
            // The hint is expected at exactly the box's screen position as the main camera
            // projects it.
            Assert.Equal(Camera.main.WorldToScreenPoint(Find("StorageBox").position), hint.transform.position);

            // Walking back left must remove the hint modal and switch the outline off.
            Run("Move -1 0", "wait 0.5", "Move 0 0", "wait 0.1");
            Assert.Null(Object.FindObjectOfType<HintModal>());
            Assert.False(outline.enabled);
        }

        [Fact]
        public void InteractOpensTheOptionsWithTheButtonsThatHaveScenarios()
        {
            StandBeside("Door", new Vector3(1.2f, 0, 0));
            Run("Interact");

            Assert.Equal("PlayerInteracting", InputMap);
            var shown = Run("show");
            Assert.Contains("Text: Open", shown);
            Assert.Contains("Text: Inspect", shown);
            Assert.Contains("Text: Close", shown);
            // Only interactions the door has scenarios for get buttons; it has none for Use.
            Assert.DoesNotContain("Text: Use", shown);
            var background = Options.transform.Find("Background").GetComponent<Image>();
            // With Open, Inspect and Close shown, the background is expected to be
            // BgLeftTopRightOpen, turned 270 degrees about z (to one decimal).
            Assert.Equal("BgLeftTopRightOpen", background.sprite.name);
            Assert.Equal(270f, background.transform.eulerAngles.z, 1);

            var open = new InteractionSystem.Interaction(() => "Push", () => () => { }, () => true, () => true);
            // Offering interactions directly through GameEvents replaces the menu's buttons, so
            // Inspect is no longer listed.
            GameEvents.Instance.OfferInteractions(new System.Collections.Generic.List<InteractionSystem.Interaction> { open, open });
            Assert.DoesNotContain("Text: Inspect", Run("show"));
        }

        [Fact]
        public void UseWithTheHeldItemGivesTheRewardsAndConsumesIt()
        {
            StandBeside("StorageBox", new Vector3(-1.2f, 0.5f, 0));
            InventoryManager.Instance.Add(ItemAsset("Locker Key"));
            Run("Interact");
            // Holding the key adds a Use button labelled with the item's name, and the background
            // changes to BgAllOpen.
            Assert.Contains("Text: Use Locker Key", Run("show"));
            Assert.Equal("BgAllOpen", Options.transform.Find("Background").GetComponent<Image>().sprite.name);

            // Using the key consumes it, gives the replacement part, sets FixedStorageBox, shows
            // the positive text and returns to the Player input map.
            Run("UseItem", "wait 3");

            Assert.DoesNotContain(ItemAsset("Locker Key"), InventoryManager.Instance.Items);
            Assert.Contains(ItemAsset("Replacement Part"), InventoryManager.Instance.Items);
            Assert.True(ProgressTracker.Instance.GetState(ObjectState.FixedStorageBox));
            Assert.Contains("NotificationText: The key fits. Inside lies a replacement part.", Run("show"));
            Assert.Equal("Player", InputMap);
        }

        [Fact]
        public void UnavailableUseShakesItsButtonAndGivesTheNegativeText()
        {
            StandBeside("StorageBox", new Vector3(-1.2f, 0.5f, 0));
            Run("Interact", "UseItem", "wait 0.05");

            // Shortly after a refused Use, the Left button is away from its rest x of -100 and a
            // rejection is shown at once. The negative text arrives later as a notification, by
            // which time the button is back at -100 (to two decimals).
            var left = Options.transform.Find("Left");
            Assert.NotEqual(-100f, left.localPosition.x);
            Assert.Contains("InteractionRejected: Not possible right now.", Run("show"));
            Run("wait 3");
            Assert.Contains("NotificationText: It is locked. A key would help.", Run("show"));
            Assert.Equal(-100f, left.localPosition.x, 2);
        }

        [Fact]
        public void OneTimeInspectGivesItsItemOnceAndItsButtonGoes()
        {
            StandBeside("StorageBox", new Vector3(-1.2f, 0.5f, 0));
            // A oneTime inspect gives its item, and on the next Interact its button is gone.
            Run("Interact", "Inspect", "wait 1.5");
            Assert.Contains(ItemAsset("Sedative"), InventoryManager.Instance.Items);

            Run("Interact");
            Assert.DoesNotContain("Text: Inspect", Run("show"));
        }

        [Fact]
        public void BasicGivesKnowledgeAndCloseClosesUntilTheDelayPasses()
        {
            StandBeside("StorageBox", new Vector3(-1.2f, 0.5f, 0));
            Run("Interact", "BasicInteraction", "wait 1.5");
            Assert.True(ProgressTracker.Instance.HasKnowledge(Knowledge.BrokenDriveCorePart));

            // Close returns to the Player map and removes the modal; a further Interact opens
            // nothing until the 1.1 wait has passed.
            Run("Interact", "Close");
            Assert.Equal("Player", InputMap);
            Assert.Null(Options);
            Run("Interact");
            Assert.Null(Options);
            Run("wait 1.1", "Interact");
            Assert.NotNull(Options);

            // With the journal open and the player moved 10 units away, interaction is blocked, so
            // UseItem must not produce the box's locked notification.
            Run("Close", "OpenJournal");
            Find("Player").position += new Vector3(-10, 0, 0);
            Run("wait 1.1");
            Assert.True(InteractionSystem.InteractionManager.Instance.InteractionIsBlocked);
            Run("UseItem", "wait 3");
            Assert.DoesNotContain("It is locked", Run("show"));
        }

        [Fact]
        public void AfterALoopReloadInteractOpensOneMenu()
        {
            StartGame();
            var loop = TimeloopManager.GetInstance();
            // Setting duration to one second past now makes the loop end; after the 17 seconds of
            // waiting that include the reload, one Interact must give exactly one OptionsModal and
            // no "Invalid target" log.
            loop.Set("duration", loop.currentTime + 1);
            Run("wait 17");
            Find("Player").position = Find("StorageBox").position + new Vector3(-1.2f, 0.5f, 0);
            Run("wait 1", "Interact");

            Assert.Single(Object.FindObjectsOfType<OptionsModal>());
            Assert.Equal(0, Count("Invalid target"));
        }

        [Fact]
        public void OnlyTheFirstScenarioCountsUnlessOthersMayBeTried()
        {
            StandBeside("StorageBox", new Vector3(-1.2f, 0.5f, 0));
            var box = Find("StorageBox").GetComponent<InteractionSystem.ObjectInteraction.StaticInteractable>();
            // With tryOtherScenarios false, the failing first scenario decides: its negative text
            // shows and the second scenario's knowledge is not given. Set to true, the second
            // scenario runs instead.
            box.Set("tryOtherScenarios", false).Set("basicScenarios", new System.Collections.Generic.List<InteractionSystem.ObjectInteraction.InteractionScenario>
            {
                new InteractionSystem.ObjectInteraction.InteractionScenario { requiredKnowledge = Knowledge.MetTheDoctor, negativeText = "First refuses." },
                new InteractionSystem.ObjectInteraction.InteractionScenario { unlockedKnowledge = Knowledge.AccessLevel1, positiveText = "Second holds." },
            });
            Run("Interact", "BasicInteraction", "wait 1.5");
            Assert.Contains("NotificationText: First refuses.", Run("show"));
            Assert.False(ProgressTracker.Instance.HasKnowledge(Knowledge.AccessLevel1));

            box.Set("tryOtherScenarios", true);
            Run("Interact", "BasicInteraction", "wait 1.5");
            Assert.Contains("NotificationText: Second holds.", Run("show"));
            Assert.True(ProgressTracker.Instance.HasKnowledge(Knowledge.AccessLevel1));
        }

        [Fact]
        public void LockedDoorOpensOnBasicButNotOnInspect()
        {
            StandBeside("Door", new Vector3(1.2f, 0, 0));
            var door = Find("Door").gameObject;
            door.GetComponent<InteractionSystem.ObjectInteraction.DoorInteractable>()
                .Get<System.Collections.Generic.List<InteractionSystem.ObjectInteraction.InteractionScenario>>("basicScenarios")[0].oneTime = true;
            Run("Interact", "Inspect", "wait 1.5");
            Assert.True(door != null);

            Run("Interact", "BasicInteraction", "wait 0.1");
            Assert.True(door == null);
        }

        [Fact]
        public void UnlockedDoorOpensOnInspect()
        {
            StandBeside("Door", new Vector3(1.2f, 0, 0));
            var door = Find("Door").gameObject;
            // Once unlocked, the door opens on Inspect too.
            door.GetComponent<InteractionSystem.ObjectInteraction.DoorInteractable>().Set("isLocked", false);

            Run("Interact", "Inspect", "wait 0.1");
            Assert.True(door == null);
        }

        [Fact]
        public void InteractAtAnNpcSkipsTheMenuAndStartsItsDialogue()
        {
            StandBeside("Scientist", new Vector3(0, 0, -1.2f));
            // At an NPC, Interact starts its dialogue instead of opening the options modal.
            Run("Interact");

            Assert.Null(Options);
            Assert.True(DialogueManager.GetInstance().isDialoguePlaying);
            Assert.Equal("PlayerTalking", InputMap);
        }
    }
}
