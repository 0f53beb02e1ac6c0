/*
 * Shows and hides a journal built from a prefab in response to game events, and switches input,
 * interaction and the time loop while it is open. Start subscribes four handlers, then creates the
 * journal hidden under this object and finds its character and traces views, leaving only the
 * character view active. OnDestroy removes the same four handlers. Opening swaps to the
 * "PlayerJournal" input map, disables interaction, closes the inventory and pauses the time loop.
 * Closing restores interaction, the "Player" map and the running state, but does not reopen the
 * inventory.
 */
using FMODUnity;
using InteractionSystem;
using InventorySystem;
using UnityEngine;

namespace Journal
{
    public class JournalManager : MonoBehaviour
    {
        [SerializeField] private GameObject prefab;
        private GameObject journal;
        private GameObject characterView;
        private GameObject tracesView;
        void Start()
        {
            GameEvents.Instance.OnOpenJournal += OpenJournal;
            GameEvents.Instance.OnCloseJournal += CloseJournal;
            // Close is bound directly, without the close sound, so using an item shuts the journal
            // silently.
            GameEvents.Instance.OnUseItem += Close;
            GameEvents.Instance.OnCycleJournalTab += CycleTab;
            journal = Instantiate(prefab, transform);
            journal.SetActive(false);
            // Each view pulls the selection to its own rows, so only one of them is shown at a time.
            characterView = journal.GetComponentInChildren<UI.Journal.CharacterView>(true).gameObject;
            tracesView = journal.GetComponentInChildren<UI.Journal.TracesBodyGUI>(true).gameObject;
            tracesView.SetActive(false);
        }

        /// <summary>
        /// The direction is ignored: each call flips both views, so with exactly one active, as
        /// Start leaves them, either direction swaps the two tabs.
        /// </summary>
        void CycleTab(float direction)
        {
            characterView.SetActive(!characterView.activeSelf);
            tracesView.SetActive(!tracesView.activeSelf);
        }

        void OpenJournal()
        {
            // Logic: Do not open first if any dialogue is playing
            if (DialogueManager.GetInstance().isDialoguePlaying) return;
            
            // The sound plays only when the dialogue check lets the journal open.
            RuntimeManager.PlayOneShot("event:/Journal/journal_open");
            Open();
        }

        void CloseJournal()
        {
            RuntimeManager.PlayOneShot("event:/Journal/journal_close");
            Close();
        }
        
        void Open()
        {
            journal.SetActive(true);

            GameEvents.Instance.ChangeInput("PlayerJournal");
            InteractionManager.Instance.DisableInteraction();
            InventoryManager.Instance.CloseInventory(true);
            TimeloopManager.GetInstance().ChangeGamestate(TimeloopManager.TimeloopState.Paused);
        }

        void Close()
        {
            journal.SetActive(false);

            InteractionManager.Instance.EnableInteraction();
            GameEvents.Instance.ChangeInput("Player");
            TimeloopManager.GetInstance().ChangeGamestate(TimeloopManager.TimeloopState.Running);
        }

        private void OnDestroy()
        {
            GameEvents.Instance.OnOpenJournal -= OpenJournal;
            GameEvents.Instance.OnCloseJournal -= CloseJournal;
            GameEvents.Instance.OnUseItem -= Close;
            GameEvents.Instance.OnCycleJournalTab -= CycleTab;
        }
    
    }
}
