/*
 * Xunit tests that drive dialogue through the World harness. Each test either walks the player up
 * to an NPC and interacts, or starts a DialogueTrigger directly. It then steps time with Run
 * commands and checks the DialogueManager's typed text, story variables, choice buttons and input
 * map, as well as what story tags do to progress, the inventory and notifications. Private
 * DialogueManager members are read and written by name strings through Get and Set, so renaming
 * those members breaks these tests. Next() is the common step: it waits for the current line to
 * finish typing before skipping, so what it returns is the following line.
 */
using System;
using Object = UnityEngine.Object;
using System.IO;
using Example;
using InventorySystem;
using Progress;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class DialogueTests : World
    {
        /// <summary>
        /// Resolved on every use rather than cached, so it always follows the DialogueManager of
        /// whichever scene the test has just loaded.
        /// </summary>
        static DialogueManager Dialogue => DialogueManager.GetInstance();
        /// <summary>
        /// The manager's dialogueText label; tests read both its text and maxVisibleCharacters to
        /// follow the typing effect.
        /// </summary>
        static TextMeshProUGUI Line => Dialogue.Get<TextMeshProUGUI>("dialogueText");

        /// <summary>
        /// Every NPC test here stands the player at the offset (0, 0, -1.2) from the named NPC
        /// before sending Interact.
        /// </summary>
        static void Talk(string npc)
        {
            StandBeside(npc, new Vector3(0, 0, -1.2f));
            Run("Interact");
        }

        /// <summary>Waits until the line is typed, goes on, and returns the next line.</summary>
        static string Next()
        {
            // Polls at most 600 frames for canContinueToNextLine; if it never turns true the loop
            // simply ends and the skip is sent anyway, so a stuck line shows up as a failed text
            // assertion, not a hang. The 0.3 wait after SkipDialogue lets the next line be set
            // before its text is read.
            for (int i = 0; i < 600 && !Dialogue.Get<bool>("canContinueToNextLine"); i++) Host.Frame();
            Run("SkipDialogue", "wait 0.3");
            return Line.text;
        }

        [Fact]
        public void ConversationTypesLinesPausesTheLoopAndGivesEverythingBack()
        {
            Talk("Scientist");
            // Talking pauses the time loop and switches to the PlayerTalking input map at once,
            // before any frame is waited.
            Assert.Equal(TimeloopManager.TimeloopState.Paused, TimeloopManager.GetInstance().gameState);
            Assert.Equal("PlayerTalking", InputMap);

            Run("wait 0.5");
            Assert.Contains("Speaker: Scientist", Run("show"));
            // After 0.5 only part of the first line is expected to be typed, 1 to 19 characters;
            // the first SkipDialogue then completes that line instead of moving on, which the
            // later check of at least 20 visible characters confirms.
            var typed = Line.maxVisibleCharacters;
            Assert.InRange(typed, 1, 19);
            Run("SkipDialogue", "wait 0.5");
            // Trim drops the trailing newline that story lines carry; the rich-text test counts
            // that '\n' in its expected length.
            Assert.Equal("Who... who is there?", Line.text.Trim());
            Assert.True(Line.maxVisibleCharacters >= 20);
            Run("SkipDialogue", "SkipDialogue", "wait 0.2");
            Assert.Equal("My heart is racing, I can't think.", Line.text.Trim());

            Next();
            Assert.Contains("No... that won't help.", Next());
            Next();

            // After the last line the manager is expected to deactivate its object and hand back
            // both the running loop and the Player input map.
            Assert.False(Dialogue.isDialoguePlaying);
            Assert.False(Dialogue.gameObject.activeSelf);
            Assert.Equal(TimeloopManager.TimeloopState.Running, TimeloopManager.GetInstance().gameState);
            Assert.Equal("Player", InputMap);
            // A second Interact after the 1.1 wait must start a new conversation.
            Run("wait 1.1", "Interact");
            Assert.True(Dialogue.isDialoguePlaying);
        }

        [Fact]
        public void RichTextTagsAreNotCountedWhileTyping()
        {
            StartGame();
            var tester = Find("Larry").GetComponent<DialogueTrigger>();
            tester.ChangeFile(new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "tags.json"))));
            tester.StartDialogueTrigger();
            Run("wait 3");

            // "Checking the state." is 19 characters plus the newline, giving 20, so characters
            // inside rich-text tags must not add to maxVisibleCharacters.
            Assert.Equal("Checking the state.\n".Length, Line.maxVisibleCharacters);
        }

        [Fact]
        public void ChoicesShowAsButtonsScrollFromSixAndNavSubmitPicksOne()
        {
            // The Overseer offers six choices, Choice0 to Choice5; with six of them the scroll
            // view's ScrollRect and its vertical scrollbar are expected to be on, and the first
            // button to start selected.
            Talk("Overseer");
            Run("wait 3");
            var shown = Run("show");
            Assert.Contains("Choice5: Goodbye.", shown);
            Assert.Contains("Choice0: Who are you? [selected]", shown);
            var scrollView = Dialogue.Get<GameObject>("dialogueScrollView");
            Assert.True(scrollView.GetComponent<ScrollRect>().enabled);
            Assert.True(scrollView.transform.Find("Scrollbar Vertical").gameObject.activeSelf);

            // In the uGUI stub, navigation follows hierarchy order, so two nav downs move the
            // selection from Choice0 to Choice2, and submit invokes that button's onClick.
            Run("nav down", "nav down", "submit", "wait 3");

            Assert.Contains("Fine, take it.", Line.text);
            Assert.Contains(ItemAsset("Locker Key"), InventoryManager.Instance.Items);
            Assert.True(ProgressTracker.Instance.HasKnowledge(Knowledge.OverseerLockerKey));
            // Once the story goes on past the choices, the sixth button is hidden and scrolling is
            // switched off again.
            Assert.False(Dialogue.choices[5].activeSelf);
            Assert.False(scrollView.GetComponent<ScrollRect>().enabled);
        }

        [Fact]
        public void GlobalsCarryFromOneConversationToTheNextAndProgressIsCopiedIn()
        {
            Talk("Engineer");
            Run("wait 3");
            Assert.Equal(1, (int)Dialogue.currentStory.variablesState["engineerVisits"]);
            Assert.True(Convert.ToDouble(Dialogue.currentStory.variablesState["timeLoop"]) > 1);
            Assert.Contains("Nice to meet you.", Next());
            Next();
            Next();
            Next();
            // A new conversation must keep the story globals: engineerVisits goes from 1 to 2 and
            // MetTheEngineer stays true.
            Run("wait 1.5", "Interact", "wait 0.5");

            Assert.Equal(2, (int)Dialogue.currentStory.variablesState["engineerVisits"]);
            Assert.True((bool)Dialogue.currentStory.variablesState["MetTheEngineer"]);
            Assert.Contains("That makes 2 visits.", Next());
        }

        [Fact]
        public void TagsReachProgressTheInventoryAndTheNotification()
        {
            StartGame();
            ProgressTracker.Instance.SetState(ObjectState.FixedStorageBox, true);
            var tester = Find("Larry").GetComponent<DialogueTrigger>();
            tester.ChangeFile(new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "tags.json"))));
            tester.StartDialogueTrigger();
            Run("wait 3");
            Assert.Contains("Speaker: Tester", Run("show"));

            Assert.Contains("Object 1, knowledge 0, loop true.", Next());
            // The 1 second wait comes before the progress checks, so the tags of the line just
            // shown have been acted on.
            Run("wait 1");
            Assert.True(ProgressTracker.Instance.GetState(ObjectState.SystemAccessRestored));
            Assert.True(ProgressTracker.Instance.HasKnowledge(Knowledge.MetTheDoctor));

            Next();
            var gift = Run("wait 1", "show");
            Assert.Contains(ItemAsset("Sedative"), InventoryManager.Instance.Items);
            Assert.Contains("NotificationText: Something happened.", gift);
            // An unhandled tag and a malformed tag must each log exactly one message, and neither
            // may raise an exception.
            Assert.Equal(1, Count("Tag came in but is not currently being handled: Mystery: tag"));
            Assert.Equal(1, Count("Tag could not be appropriately parsed: broken"));
            Assert.Equal(0, Count("[exception]"));

            Next();
            Run("wait 1");
            Assert.False(ProgressTracker.Instance.GetState(ObjectState.GameWon));
            // Seven choices exceed the six buttons: one message naming the count is logged,
            // nothing throws, and the sixth button is still shown.
            Assert.Equal(1, Count("More choices were given than the UI can support. Number of choices given: 7"));
            Assert.Equal(0, Count("[exception]"));
            Assert.True(Dialogue.choices[5].activeSelf);
        }

        [Fact]
        public void CheckWinConditionsSetsGameWonOnlyWhenAllThreeHold()
        {
            StartGame();
            // With all three states set, the CheckWinConditions tag alone, sent straight to
            // TagController with no conversation running, is expected to set GameWon.
            foreach (var state in new[] { ObjectState.SystemAccessRestored, ObjectState.SystemResetCompleted, ObjectState.FixedDriveCore })
                ProgressTracker.Instance.SetState(state, true);

            Dialogue.TagController(new System.Collections.Generic.List<string> { "CheckWinConditions: now" });

            Assert.True(ProgressTracker.Instance.GetState(ObjectState.GameWon));
        }

        [Fact]
        public void HandingOverTheNeededItemRemovesItAndTheStoryBranchesOnIt()
        {
            StandBeside("Engineer", new Vector3(0, 0, -1.2f));
            // The part is added before Interact so that the conversation reaches the hand-over
            // branch.
            InventoryManager.Instance.Add(ItemAsset("Replacement Part"));
            Run("Interact");
            Next();
            Assert.Contains("Got a replacement part for me?", Next());
            // The inventory canvas is fully shown (alpha 1) while the story asks for an item;
            // CycleItem 1 then Interact hands the part over, after which it leaves the inventory
            // and the canvas is hidden (alpha 0).
            Assert.Equal(1f, InventoryCanvas().alpha);

            Run("CycleItem 1", "Interact", "wait 0.1");
            Assert.DoesNotContain(ItemAsset("Replacement Part"), InventoryManager.Instance.Items);
            Assert.Equal(0f, InventoryCanvas().alpha);
            Assert.Contains("That's the one!", Next());
            Assert.True(ProgressTracker.Instance.GetState(ObjectState.EngineerReceivedParts));
        }

        [Fact]
        public void HandOverIsRefusedForAnotherItemOrBeforeItsStartTime()
        {
            StandBeside("Engineer", new Vector3(0, 0, -1.2f));
            InventoryManager.Instance.Add(ItemAsset("Replacement Part"));
            Run("Interact");
            Next();
            Next();
            // The Engineer's first needed item; the test moves its startTime to control when a
            // hand-over is allowed.
            var needed = Find("Engineer").GetComponent<NPCDefinition>().neededItems[0];

            // Item 3 is refused and leaves currentItem at 0. Item 1 is refused while its startTime
            // is 10 ahead of the loop clock, and accepted once startTime is 0, which sets
            // currentItem to 1.
            Assert.False(DialogueIntegrate.AskNpcAboutItem(3));
            Assert.Equal(0, Dialogue.currentStory.variablesState["currentItem"]);
            needed.startTime = TimeloopManager.GetInstance().currentTime + 10;
            Assert.False(DialogueIntegrate.AskNpcAboutItem(1));
            needed.startTime = 0;
            Assert.True(DialogueIntegrate.AskNpcAboutItem(1));
            Assert.Equal(1, Dialogue.currentStory.variablesState["currentItem"]);
        }

        static CanvasGroup InventoryCanvas() => Find("InventoryUI").GetComponent<CanvasGroup>();

        [Fact]
        public void TheInventoryTagWithNoItemsOnlyNotifies()
        {
            Talk("Engineer");
            Next();
            Next();
            // With an empty inventory the Inventory tag only shows a notification, and the story
            // carries on to its no-item line.
            Assert.Contains("NotificationText: You have no items in your inventory", Run("wait 1.5", "show"));
            Assert.Contains("Come back when you have the part.", Next());
        }

        [Fact]
        public void AnNpcWithoutNeededItemsLogsAWarningAtTheInventoryTag()
        {
            StartGame();
            // Writes the auto-property's backing field directly so that TagController has a
            // dialogue partner without a conversation running; Larry is expected to have no needed
            // items.
            Dialogue.Set("<dialogueTrigger>k__BackingField", Find("Larry").GetComponent<DialogueTrigger>());

            Dialogue.TagController(new System.Collections.Generic.List<string> { "Inventory: 1" });

            Assert.Equal(1, Count("Dialogue partner does not have any needed item defined"));
        }

        [Fact]
        public void NotificationsPauseLongerAtCommasSpacesAndStops()
        {
            StartGame();
            var panel = Object.FindObjectOfType<DialogueNotificationGUI>().Get<GameObject>("notificationUI");
            var text = panel.GetComponentInChildren<TextMeshProUGUI>(true);
            // Times add up: "a," by 0.04, "a, " by 0.24, and the whole "a, b." by 0.34, so each
            // step of text waits on the pause chosen for the character just typed.
            GameEvents.Instance.DialogueNotification("a, b.");
            Run("wait 0.04");
            Assert.Equal("a,", text.text);
            Run("wait 0.2");
            Assert.Equal("a, ", text.text);
            Run("wait 0.1");
            Assert.Equal("a, b.", text.text);

            // A new notification restarts typing at once, with its first letter showing before any
            // frame runs. The hide timer counts from its last letter, so the panel is still up at
            // 2.9 and gone by 3.3.
            GameEvents.Instance.DialogueNotification("new");
            Assert.Equal("n", text.text);
            Run("wait 2.9");
            Assert.True(panel.activeSelf);
            Run("wait 0.4");
            Assert.False(panel.activeSelf);
        }

        [Fact]
        public void ADeadNpcOnlySaysItIsDead()
        {
            StandBeside("Engineer", new Vector3(0, 0, -1.2f));
            // The state is set by its string name; the notification text is expected to contain
            // two spaces, "Engineer  is dead".
            ProgressTracker.Instance.SetState("EngineerIsDead", true);
            Run("Interact", "wait 2");

            Assert.False(Dialogue.isDialoguePlaying);
            Assert.Contains("NotificationText: Engineer  is dead", Run("show"));
        }

        [Fact]
        public void RoomDialogueStartsOnceAndMethodDialogueOnlyAfterItsCall()
        {
            StartGame();
            var larry = Find("Larry").GetComponent<DialogueTrigger>();
            // With MethodStartsDialogue, StartDialogueTrigger does nothing until
            // StartManuelDialogue has been called; after that same call, ChangeFile with "{}"
            // returns false and logs once.
            larry.Set("dialogueTriggerType", EDialogueTriggerType.MethodStartsDialogue);
            larry.StartDialogueTrigger();
            Assert.False(Dialogue.isDialoguePlaying);
            larry.StartManuelDialogue();
            larry.StartDialogueTrigger();
            Assert.True(Dialogue.isDialoguePlaying);
            Assert.False(larry.ChangeFile(new TextAsset("{}")));
            Assert.Equal(1, Count("Json File could not be changed"));

            var scientist = Find("Scientist").GetComponent<DialogueTrigger>();
            // Calling StartManuelDialogue on a trigger of another type only logs a warning.
            scientist.StartManuelDialogue();
            Assert.Equal(1, Count("should only be used when EDialogueEvent: METHOD_STARTS_DIALOGUE"));

            Run("wait 3", "SkipDialogue", "wait 3", "SkipDialogue", "wait 1");
            Assert.False(Dialogue.isDialoguePlaying);
            // A RoomStartsDialogue trigger plays once; after that conversation ends, a second
            // StartDialogueTrigger must not start it again.
            scientist.Set("dialogueTriggerType", EDialogueTriggerType.RoomStartsDialogue);
            scientist.StartDialogueTrigger();
            Assert.True(Dialogue.isDialoguePlaying);
            Run("wait 3", "SkipDialogue", "wait 3", "SkipDialogue", "wait 3", "SkipDialogue", "wait 3", "SkipDialogue", "wait 3", "SkipDialogue", "wait 1");
            Assert.False(Dialogue.isDialoguePlaying);
            scientist.StartDialogueTrigger();
            Assert.False(Dialogue.isDialoguePlaying);
        }
    }
}
