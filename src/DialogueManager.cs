/*
 * Runs an Ink story as a conversation with an NPC. EnterDialogueMode pauses the timeloop, switches
 * input and builds a Story, then ContinueStory hands each line to DisplayLine, which types it out
 * letter by letter and then shows any choices. Player input arrives through GameEvents handlers
 * (SkipDialogue, InteractWithNpc) and from UI calls to MakeChoice and CheckContinueStory, and
 * canContinueToNextLine makes each line finish typing before the story moves on. TagController
 * sends each line's tags to DialogueVariables, the inventory, notifications and the end screen.
 * When the story has no more content, ExitDialogueMode restores the running state and player
 * input.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using Ink.Runtime;
using InteractionSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Progress;
using InventorySystem;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class DialogueManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read through GetInstance. If a second manager wakes, it only logs a warning
    /// and then takes over the slot.
    /// </summary>
    private static DialogueManager Instance;

    // Parameters
    [Header("Parameters")]
    [SerializeField] private float typeLetterSlow = 0.04f;
    /// <summary>
    /// Per-letter wait after a skip. Each visible letter still costs its own WaitForSeconds yield,
    /// so the rest of the line comes out about one letter per frame.
    /// </summary>
    [SerializeField] private float typeLetterFast = 0.0001f;
    /// <summary>
    /// Current per-letter delay. It starts at typeLetterSlow, SkipDialogue drops it to
    /// typeLetterFast, and the end of DisplayLine sets it back to slow, so a skip only affects the
    /// line being typed.
    /// </summary>
    private float typeLetterPause;
    
    // Define elements in inspector
    [Header("Load Globals JSON")]
    [SerializeField] private TextAsset loadGlobalsJSON;

    [Header("Dialogue UI")]
    [SerializeField] private GameObject dialogueScrollView;
    [SerializeField] private TextMeshProUGUI personName;
    [SerializeField] private TextMeshProUGUI dialogueText;
    [SerializeField] private GameObject dialogueTextBox;
    [SerializeField] private GameObject dialogueBox;
    
    [Header("Choices UI")]
    public GameObject[] choices;

    [Header("Audio")]
    [SerializeField] private AudioClip clip;
    
    private GameObject dialoguePanel;
    private TextMeshProUGUI[] choicesText;

    // Ink context
    public Story currentStory;
    /// <summary>
    /// True only once DisplayLine has typed the whole line and shown its choices.
    /// CheckContinueStory and MakeChoice do nothing while it is false.
    /// </summary>
    private bool canContinueToNextLine;
    /// <summary>
    /// True while a line is typing. The first skip press speeds up the line and clears this flag,
    /// so later presses on the same line can only try to continue.
    /// </summary>
    private bool isDialogSkippable;
    /// <summary>
    /// Handle to the running typing coroutine, so ContinueStory can stop a half-typed line before
    /// it starts the next one.
    /// </summary>
    private Coroutine displayLineCoroutine;
    public DialogueVariables dialogueVariables; 

    // UI elements
    private GameObject scrollbarVertical;
    private ScrollRect scrollRect;
    private Image scrollViewImage;
    
    // NPC for 3D text
    private Vector3 textPosition;

    // Special Setting for Choice UI
    private const int MAX_OPTIONS_BEFORE_SCROLLING = 5;
    /// <summary>
    /// Captured in Awake. DisplayChoices uses it to force the first choice button to be the
    /// selected object.
    /// </summary>
    private EventSystem currentEventSystem;
    
    // tags for choice
    private const string SPEAKER_TAG = "Speaker";
    /// <summary>
    /// Keys compared with the part before ':' in each Ink tag, in TagController.
    /// </summary>
    private const string INVENTORY_TAG = "Inventory";
    /// <summary>
    /// This is a Unity GameObject tag, not an Ink tag. Awake uses it to find the TimeloopManager.
    /// </summary>
    private const string TIMELOOPMANAGER_TAG = "TimeloopManager";
    private const string CHECK_OBJECT_TAG = "CheckObject";
    private const string UNLOCK_OBJECT_TAG = "UnlockObject";
    private const string CHECK_KNOWLEDGE_TAG = "CheckKnowledge";
    private const string UNLOCK_KNOWLEDGE_TAG = "UnlockKnowledge";
    private const string GET_ITEM_TAG = "GetItemWithId";
    private const string SHOW_NOTIFICATION_TAG = "Notification";
    private const string CHECK_FOR_WIN_CONDITIONS = "CheckWinConditions";
    
    // Interact with dialogue 
    public bool isInteractClicked = false;
    
    // properties from TimeloopManager
    public TimeloopManager currentTimeloopManager;
    /// <summary>
    /// Set in EnterDialogueMode after its 0.1 s wait. The Inventory tag reads its npcDefinition.
    /// </summary>
    public DialogueTrigger dialogueTrigger { get; private set; }
    /// <summary>
    /// Static. The Inventory tag's value sets it, and it keeps that value until the next Inventory
    /// tag.
    /// </summary>
    public static int neededItemId { get; private set; }

    // context of dialogue for external scripts
    public bool isDialoguePlaying { get; private set; }

    /// <summary>
    /// Returns null until some manager's Awake has run. DialogueTrigger checks for that case.
    /// </summary>
    public static DialogueManager GetInstance() 
    {
        return Instance;
    }
    private void Awake()
    {
        if (Instance != null)
        {
            Debug.LogWarning("There is more than one Dialogue Manager in the scene");
        }
        // These are the same subscriptions that RestartReactingOnInteract removes and adds again
        // after an item selection.
        GameEvents.Instance.OnSkipDialogue += SkipDialogue;
        GameEvents.Instance.OnInteract += InteractWithNpc;
        typeLetterPause = typeLetterSlow;
        Instance = this;

        // to keep 3D dialogue in 3D world
        textPosition = transform.position;
        
        // UI elements
        dialoguePanel = gameObject;
        dialogueVariables = new DialogueVariables(loadGlobalsJSON);
        scrollRect = dialogueScrollView.GetComponent<ScrollRect>();
        // Looks the scrollbar up by child name. If no child has that name, Find returns null and
        // .gameObject throws.
        scrollbarVertical = dialogueScrollView.transform.Find("Scrollbar Vertical").gameObject;
        scrollViewImage = dialogueScrollView.GetComponent<Image>();
        // Starts with the scrollbar, choice box and scroll background hidden. HandleScrollbar
        // shows them again when a line has choices.
        HideScrollbar();

        // Looks the manager up by GameObject tag. If the scene has no object with that tag, this
        // line throws.
        currentTimeloopManager = GameObject.FindGameObjectWithTag(TIMELOOPMANAGER_TAG).GetComponent<TimeloopManager>();
        currentEventSystem = EventSystem.current;
    }

    private void Start()
    {
        isDialoguePlaying = false;
        // The panel is hidden only in Start, after Awake has already read the components under it.
        dialoguePanel.SetActive(false);
        
        // Get all chocies Text
        choicesText = new TextMeshProUGUI[choices.Length];
        // choicesText runs parallel to choices: choicesText[i] is the first TextMeshProUGUI found
        // under choices[i].
        var index = 0;
        foreach (GameObject choice in choices)
        {
            choicesText[index] = choice.GetComponentInChildren<TextMeshProUGUI>();
            index++;
        }
    }

    private void Update()
    {
        var cam = Camera.main;
        if (isDialoguePlaying && cam != null)
        {
            // Each frame the speaker's world position is projected to screen and the box is offset
            // 200 px left and 100 px up. For example, a projection at (800, 400) puts the box at
            // (600, 500).
            dialogueTextBox.transform.position = cam.WorldToScreenPoint(textPosition) + new Vector3(-200f, 100f, 0f);
        }
    }

    // Used from OnSelectScript
    public void CheckContinueStory()
    {
        // Advances only after a line has finished typing and only if it offers no choices. When
        // there are choices, MakeChoice is the way forward.
        if (canContinueToNextLine && currentStory.currentChoices.Count == 0)
        {
            ContinueStory();
        }
    }

    /// <summary>
    /// Reads the cached dictionary in dialogueVariables, not the live story. An unknown name leaves
    /// the value null, which is logged and returned.
    /// </summary>
    public Ink.Runtime.Object GetVarialbeState(string variableName)
    {
        Ink.Runtime.Object variableValue = null;
        dialogueVariables.variables.TryGetValue(variableName, out variableValue);
        if (variableValue == null)
        {
            Debug.LogWarning("Ink Variable was found to be null: " + variableName);
        }

        return variableValue;
    }
    
    public void InteractWithNpc()
    {
        // avoid interaction skip was clicked during skipping
        if (!isDialoguePlaying)
        {
            // EnterDialogueMode resets this to false.
            isInteractClicked = true;
        }
    }

    /// <summary>
    /// One press does two things in order: it speeds up typing if the line can still be skipped,
    /// then tries CheckContinueStory. That second step is blocked while typing, so a line only
    /// advances on a press that comes after it has finished.
    /// </summary>
    public void SkipDialogue()
    {
        if (isDialoguePlaying && isDialogSkippable)
        {
            typeLetterPause = typeLetterFast;
            isDialogSkippable = false;
        }

        if (isDialoguePlaying && currentStory.currentChoices.Count == 0)
        {
            CheckContinueStory();
        }
    }

    /// <summary>
    /// Must run as a coroutine; DialogueTrigger starts it that way.
    /// </summary>
    public IEnumerator EnterDialogueMode(TextAsset inkJson, DialogueTrigger dialogueTrigger, Vector3 textPosition)
    {
        currentTimeloopManager.ChangeGamestate(TimeloopManager.TimeloopState.Paused);
        
        InventoryManager.Instance.CloseInventory(true);

        currentStory = new Story(inkJson.text);
        
        // Set before the 0.1 s wait, so DialogueTrigger and InteractWithNpc already treat a
        // dialogue as running during that gap.
        isDialoguePlaying = true;
        isInteractClicked = false;
        
        // The scroll background stays hidden until HandleScrollbar finds choices to show.
        scrollViewImage.enabled = false;
        this.textPosition = textPosition;
        
        GameEvents.Instance.ChangeInput("PlayerTalking");

        // avoid player interaction when NPC dialogue starts
        yield return new WaitForSeconds(0.1f);
        
        // get context of provider (for references to not current known files)
        this.dialogueTrigger = dialogueTrigger;
        
        personName.text = dialogueTrigger.npcDefinition.Name;
        dialoguePanel.SetActive(true);
        // Pushes the cached globals and the game progress into the new story before the first
        // Continue, so the opening line can already read them.
        dialogueVariables.StartListening(currentStory);
        ContinueStory();
    }

    private void ContinueStory()
    {
        if (currentStory.canContinue)
        {
            // stop coroutines
            if (displayLineCoroutine != null)
            {
                // Stopping the old coroutine keeps two typing coroutines from writing into
                // dialogueText at the same time.
                StopCoroutine(displayLineCoroutine);
            }
            // Continue() runs before TagController, so currentTags holds the tags of the line just
            // produced. A Check tag therefore sets currentObject or currentKnowledge only after
            // that line, and only later lines can react to it.
            displayLineCoroutine = StartCoroutine(DisplayLine(currentStory.Continue()));
            TagController(currentStory.currentTags);
        }
        else
        {
            // Only CheckContinueStory (when there are no choices) and MakeChoice (after a choice)
            // get here, so a false canContinue means the story has no more content.
            StartCoroutine(ExitDialogueMode());
        }
    }

    private IEnumerator ExitDialogueMode()
    {
        yield return new WaitForSeconds(0.2f);

        // Stops syncing. The cached dictionary keeps whatever values the story changed, and the
        // next story receives them.
        dialogueVariables.StopListening(currentStory);

        isDialoguePlaying = false;
        dialoguePanel.SetActive(false);
        dialogueText.text = "";
        
        currentTimeloopManager.ChangeGamestate(TimeloopManager.TimeloopState.Running);
        InteractionManager.Instance.EnableInteraction();
        GameEvents.Instance.ChangeInput("Player");
    }

    private IEnumerator DisplayLine(string line)
    {
        // Clears the previous line's choices and box before the new line starts typing.
        HideChoices();
        HideScrollbar();
        // Cleared before the gap, so a second skip in it cannot continue past this line unseen.
        canContinueToNextLine = false;
        yield return new WaitForSeconds(0.1f);

        isDialogSkippable = true;
        dialogueText.text = line;
        // The full line, tags included, goes into the text at once, and the letters are revealed
        // by raising the visible count. Layout is therefore computed once for the whole line.
        dialogueText.maxVisibleCharacters = 0;

        // Characters from '<' to the next '>' count as markup. They get no wait and do not raise
        // the count. For example, "<b>Hi</b>" takes two waits and ends with maxVisibleCharacters =
        // 2.
        bool isAddingRichTextTag = false;
        foreach (char letter in line.ToCharArray())
        {
            // ignore rich text tag
            if (letter == '<' || isAddingRichTextTag)
            {
                isAddingRichTextTag = true;
                if (letter == '>')
                {
                    isAddingRichTextTag = false;
                }
            }
            else
            {
                // effect for writing text
                dialogueText.maxVisibleCharacters++;
                yield return new WaitForSeconds(typeLetterPause);
            }
        }
        
        // The finish order matters: choices are shown, the skip flag is cleared and the speed is
        // reset before continuing is allowed again.
        DisplayChoices();
        isDialogSkippable = false;
        typeLetterPause = typeLetterSlow;
        canContinueToNextLine = true;
    }
    
    private void HideChoices()
    {
        foreach (GameObject choice in choices)
        {
            choice.SetActive(false);
        }
    }
    
    private void DisplayChoices()
    {
        List<Choice> currentChoices = currentStory.currentChoices;
        
        HandleScrollbar(currentChoices.Count);

        // check for mistakes in excess choices 
        if (currentChoices.Count > choices.Length)
        {
            // Only logged. The loop below shows the first choices, one for each button.
            Debug.LogError("More choices were given than the UI can support. Number of choices given: " + currentChoices.Count);
        }

        // Counts the buttons that were filled. The loop after this hides the rest; for example, 3
        // choices on 6 buttons shows buttons 0–2 and hides 3–5.
        int index = 0;
        foreach(Choice choice in currentChoices)
        {
            if (index >= choices.Length) break;
            choices[index].gameObject.SetActive(true);
            choicesText[index].text = choice.text;
            index++;
        }

        // ensure not excess choices are displayed
        for (int i = index; i < choices.Length; i++)
        {
            choices[i].gameObject.SetActive(false);
        }

        // deselect all options to allow selection again
        foreach (GameObject choice in choices)
        {
            // Buttons without a DialogueChoiceButton are skipped here. Every other button is
            // deselected before choice 0 is selected below.
            var choiceButton = choice.GetComponent<DialogueChoiceButton>();
            if (choiceButton != null)
            {
                choiceButton.Deselect();
            }
        }
        
        // hack to reset the selected button
        currentEventSystem.SetSelectedGameObject(choices[0]);
        // Runs even when the line has no choices and choices[0] is hidden. choices[0] needs a
        // DialogueChoiceButton, or GetComponent returns null here.
        choices[0].GetComponent<DialogueChoiceButton>().Select();
    }

    /// <summary>
    /// With zero options nothing changes, so the hidden state set by DisplayLine stays. One to five
    /// options show the box and background with scrolling off. Six or more also turn on scrolling
    /// and the scrollbar. The scroll position is reset to the top each time.
    /// </summary>
    private void HandleScrollbar(int dialogueOptions)
    {
        if (dialogueOptions > 0)
        {
            scrollRect.verticalNormalizedPosition = 1f;
            dialogueBox.SetActive(true);
            scrollViewImage.enabled = true;
            if (dialogueOptions > MAX_OPTIONS_BEFORE_SCROLLING)
            {
                scrollRect.enabled = true;
                scrollbarVertical.SetActive(true);
            }
        }
    }

    private void HideScrollbar()
    {
        scrollRect.enabled = false;
        scrollViewImage.enabled = false;
        scrollbarVertical.SetActive(false);
        dialogueBox.SetActive(false);
    }

    /// <summary>
    /// The click sound plays on every call, even one ignored while a line is still typing.
    /// choiceIndex indexes currentStory.currentChoices, in the same order DisplayChoices filled the
    /// buttons.
    /// </summary>
    public void MakeChoice(int choiceIndex)
    {
        RuntimeManager.PlayOneShotAttached("event:/Interaction/interaction_optionselect", gameObject);
        if (canContinueToNextLine)
        {
            currentStory.ChooseChoiceIndex(choiceIndex);
            ContinueStory();
        }
    }
    
    // Parse all the global tags with #
    public void TagController(List<string> currentTags)
    {
        // Tags are handled in the order Ink lists them for the current line.
        foreach (string tag in currentTags)
        {
            // Tags must be "key:value". A value containing ':' splits into more parts. A tag
            // that isn't "key:value" is logged and skipped.
            string[] splitTag = tag.Split(':');
            if (splitTag.Length != 2)
            {
                Debug.LogError("Tag could not be appropriately parsed: " + tag);
                continue;
            }
            // Both parts are trimmed, so "Speaker : Guard" sets the name to "Guard".
            string tagKey = splitTag[0].Trim();
            string tagValue = splitTag[1].Trim();

            switch (tagKey)
            {
                case SPEAKER_TAG:
                    personName.text = tagValue;
                    break;
                case CHECK_FOR_WIN_CONDITIONS:
                    // Needs a GameObject tagged EndSequence that has an EndScreen component.
                    GameObject endsequenceCircuits = GameObject.FindGameObjectWithTag("EndSequence");
                    endsequenceCircuits.GetComponent<EndScreen>().StartWinSequence();
                    break;
                case CHECK_OBJECT_TAG:
                    // Writes 1 or 0 into the story variable currentObject, which later lines of
                    // the Ink script can read.
                    dialogueVariables.CheckObjectState(currentStory, tagValue);
                    break;
                case UNLOCK_OBJECT_TAG:
                    dialogueVariables.SetObjectState(tagValue);
                    break;
                case CHECK_KNOWLEDGE_TAG:
                    dialogueVariables.CheckKnowledgeState(currentStory, tagValue);
                    break;
                case UNLOCK_KNOWLEDGE_TAG:
                    dialogueVariables.UnlockKnowledge(tagValue);
                    break;
                case INVENTORY_TAG:
                    // check if npc needs an item
                    if (dialogueTrigger.npcDefinition.neededItems.Length == 0)
                    {
                        Debug.LogWarning("Dialogue partner does not have any needed item defined");
                        break;
                    }
                    // if player has items let him choose otherwise give feedback
                    if (InventoryManager.Instance.Items.Count > 0)
                    {
                        // dialog is always attached to playing npc
                        neededItemId = int.Parse(tagValue);
                        // unsubscribe from listener to stop dialogue interaction
                        GameEvents.Instance.OnInteract -= InteractWithNpc;
                        // While the inventory is open, interact and skip stop driving the
                        // dialogue. The next interact press goes to WaitForItemSelection instead.
                        GameEvents.Instance.OnSkipDialogue -= SkipDialogue;
                        // open item window
                        InventoryManager.Instance.OpenInventory(false, true);
                        GameEvents.Instance.OnInteract += WaitForItemSelection;
                    }
                    else
                    {
                        // With an empty inventory the player only gets a notification, and the
                        // dialogue goes on as usual.
                        GameEvents.Instance.DialogueNotification("You have no items in your inventory");
                    }
                    break;
                case GET_ITEM_TAG:
                    // int.Parse throws on a non-numeric value, which also skips the remaining tags
                    // of the line.
                    Item newItem = InventoryCatalog.GetItem(int.Parse(tagValue));
                    InventoryManager.Instance.Add(newItem);
                    GameEvents.Instance.DialogueNotification("You have now the item ");
                    break;
                case SHOW_NOTIFICATION_TAG:
                    GameEvents.Instance.DialogueNotification(tagValue);
                    break;
                default:
                    Debug.LogWarning("Tag came in but is not currently being handled: " + tag);
                    break;
            }
        }
    }

    // Item has to be selected for the NPC response
    private void WaitForItemSelection()
    {
        // Unsubscribes itself first, so it answers only one interact press for each Inventory tag.
        GameEvents.Instance.OnInteract -= WaitForItemSelection;
        Item activeItem = InventoryManager.Instance.GetActiveItem();
        // reset listeners to original and react on item response
        if (DialogueIntegrate.AskNpcAboutItem(activeItem.id))
        {
            // The item leaves the inventory only when AskNpcAboutItem returns true.
            InventoryManager.Instance.Remove(activeItem);
        }
        InventoryManager.Instance.CloseInventory(true);
        GetInstance().RestartReactingOnInteract();
    }
    
    /// <summary>
    /// Removing each handler before adding it again means a handler that was subscribed once does
    /// not end up subscribed twice. WaitForItemSelection is left unsubscribed.
    /// </summary>
    public void RestartReactingOnInteract()
    {
        GameEvents.Instance.OnInteract -= WaitForItemSelection;
        GameEvents.Instance.OnInteract -= InteractWithNpc;
        GameEvents.Instance.OnSkipDialogue -= SkipDialogue;
        GameEvents.Instance.OnInteract += InteractWithNpc;
        GameEvents.Instance.OnSkipDialogue += SkipDialogue;
    }
}
