/*
 * Tests the journal screen: opening and closing it, and what that does to the input map,
 * interaction blocking, the inventory window and the time loop. Then it tests the character and
 * trace tabs and how selection follows them. The journal counts as open while the first child of
 * the JournalManager object is active, and selection is read from the EventSystem. Knowledge and
 * states set on ProgressTracker before opening decide what the tabs list.
 */
using System.Linq;
using Example;
using InteractionSystem;
using InventorySystem;
using Progress;
using TMPro;
using Traces;
using UI.Journal;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class JournalTests : World
    {
        static GameObject Journal => Find("JournalManager").GetChild(0).gameObject;
        static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
        static GameObject Selected => EventSystem.current.currentSelectedGameObject;

        [Fact]
        public void OpenJournalPausesAndBlocksAndCloseGivesItAllBack()
        {
            StartGame();
            // The inventory is forced to stay open first, so the check below shows the journal
            // hides it anyway.
            InventoryManager.Instance.OpenInventory(true, true);
            Run("wait 1", "OpenJournal");

            Assert.True(Journal.activeSelf);
            Assert.Equal(1, Count("event:/Journal/journal_open"));
            // While open, input goes to the PlayerJournal map and the loop is paused. Closing must
            // restore the Player map, unblock interaction and resume the loop.
            Assert.Equal("PlayerJournal", InputMap);
            Assert.True(InteractionManager.Instance.InteractionIsBlocked);
            Assert.Equal(0f, Find("InventoryUI").GetComponent<CanvasGroup>().alpha);
            Assert.Equal(TimeloopManager.TimeloopState.Paused, TimeloopManager.GetInstance().gameState);

            Run("CloseJournal", "wait 1.1");
            Assert.False(Journal.activeSelf);
            Assert.Equal(1, Count("event:/Journal/journal_close"));
            Assert.Equal("Player", InputMap);
            Assert.False(InteractionManager.Instance.InteractionIsBlocked);
            Assert.Equal(TimeloopManager.TimeloopState.Running, TimeloopManager.GetInstance().gameState);

            // UseItem right after OpenJournal leaves the journal inactive, while the close sound
            // count stays at 1.
            Run("OpenJournal", "UseItem");
            Assert.False(Journal.activeSelf);
            Assert.Equal(1, Count("event:/Journal/journal_close"));
        }

        [Fact]
        public void OpenJournalDoesNothingDuringAConversation()
        {
            StartGame();
            // Larry's dialogue trigger starts a conversation, during which the OpenJournal event
            // must be ignored and no open sound counted.
            Find("Larry").GetComponent<DialogueTrigger>().StartDialogueTrigger();

            GameEvents.Instance.OpenJournal();

            Assert.False(Journal.activeSelf);
            Assert.Equal(0, Count("journal_open"));
        }

        [Fact]
        public void CycleJournalTabSwitchesTheViewAndTheSelectionFollows()
        {
            StartGame();
            ProgressTracker.Instance.UnlockKnowledge(Knowledge.MetTheOverseer);
            Run("OpenJournal", "wait 0.1");
            Assert.NotNull(Selected.GetComponent<CharacterPortrait>());

            Run("CycleJournalTab 1", "wait 0.1");
            // Switching to the trace tab leaves Characters unfindable and moves selection to a
            // trace row. Cycling by -1 brings the portraits back.
            Assert.False(Find("Characters"));
            Assert.NotNull(Selected.GetComponent<TraceGui>());

            Run("CycleJournalTab -1", "wait 0.1");
            Assert.NotNull(Selected.GetComponent<CharacterPortrait>());
        }

        [Fact]
        public void PortraitsShowTheirCharacterStatusAndKnownInfo()
        {
            StartGame();
            ProgressTracker.Instance.UnlockKnowledge(Knowledge.OverseerLockerKey);
            ProgressTracker.Instance.SetState(ObjectState.OverseerIsDead, true);
            Run("OpenJournal", "wait 0.1");
            Assert.Equal(new[] { "Engineer", "Larry", "Overseer", "Scientist" },
                Object.FindObjectsOfType<CharacterPortrait>().Select(p => p.Data.name));
            Assert.Equal("Alive", Text("NpcStatus"));
            Assert.Equal("StatusAlive", Find("StatusImage").GetComponent<UnityEngine.UI.Image>().sprite.name);

            // Two steps down reach the third portrait, Overseer. Its OverseerIsDead state shows as
            // Death, and its OverseerLockerKey knowledge shows as the info line.
            Run("nav down", "nav down");
            Assert.Equal("Overseer", Text("NpcName"));
            Assert.Equal("Runs the station and keeps the keys.", Text("NpcDescription"));
            Assert.Equal("Death", Text("NpcStatus"));
            Assert.Equal("Gave away the locker key.", Text("CharacterInfo").Trim());

            // With nothing selected, the detail panel falls back to the first character, Engineer.
            EventSystem.current.SetSelectedGameObject(null);
            Run("wait 0.1");
            Assert.Equal("Engineer", Text("NpcName"));
        }

        [Fact]
        public void TracesShowWhenKnownAndGoFromNewToReadToUpdatedToRead()
        {
            StartGame();
            Run("OpenJournal", "CycleJournalTab 1", "wait 0.1", "nav down", "wait 0.1");
            Assert.Equal(0, Count("[exception]"));
            Run("CloseJournal");
            ProgressTracker.Instance.UnlockKnowledge(Knowledge.MetTheEngineer);
            Run("OpenJournal", "wait 0.1");

            // MetTheEngineer reveals one trace marked NEW. Its content holds three children but
            // only one TraceEntryGui, carrying the single known entry text.
            var rows = Object.FindObjectsOfType<TraceGui>();
            Assert.Single(rows);
            Assert.Equal("Broken Communication (NEW)", Text("TraceTitle"));
            Assert.Equal(3, Find("TraceEntryContent").childCount);
            Assert.Equal(new[] { "The communication array is broken." }, Object.FindObjectsOfType<TraceEntryGui>().Select(e => e.Data.textContent));

            Run("nav down", "wait 0.1");
            Assert.Equal(Trace.State.READ, rows[0].Data.state);
            Assert.Equal("Broken Communication (READ)", Text("TraceTitle"));
            Assert.NotNull(Selected.GetComponent<TraceEntryGui>());

            // New knowledge for a trace already read marks it UPDATED and adds a second entry.
            // Reading it again returns the title to READ.
            ProgressTracker.Instance.UnlockKnowledge(Knowledge.EngineerReceivedAllParts);
            Run("CloseJournal", "OpenJournal", "wait 0.1");
            Assert.Equal("Broken Communication (UPDATED)", Text("TraceTitle"));
            Run("nav up", "wait 0.1");
            Assert.Equal(2, Object.FindObjectsOfType<TraceEntryGui>().Length);

            Run("nav down", "nav down", "wait 0.1");
            Assert.Equal("Broken Communication (READ)", Text("TraceTitle"));
        }
    }
}
