/*
 * Sits on an NPC and starts a DialogueManager conversation with its Ink JSON, passing itself so
 * the manager can read its NPCDefinition. StartDialogueTrigger refuses if the NPC's death
 * knowledge is set, no manager exists, a dialogue is already playing, or
 * SetIsDialoguePossible(false) was called. Otherwise the trigger type decides: player triggers
 * start every time, room triggers only the first time, and method triggers only after
 * StartManuelDialogue has armed them, which uses up the arm. ChangeFile swaps the JSON only while
 * no dialogue is playing.
 */
using InteractionSystem;
using Progress;
using UnityEngine;
using UnityEngine.Serialization;

public class DialogueTrigger : MonoBehaviour
{
    [Header("Ink JSON")]
    [Header("Visual Cue")]
    [FormerlySerializedAs("inkJSON")]
    [SerializeField] private TextAsset inkJson;

    [Header("How should the dialogue be triggered?")] 
    [FormerlySerializedAs("dialogueEvent")] 
    [SerializeField] private EDialogueTriggerType dialogueTriggerType;

    private Vector3 textPosition;
    private bool isManuellDialogueStarted;
    private bool isRoomAlreadyEntered;
    private bool isDialoguePossible;
    
    // Official NPC context of dialogue
    public NPCDefinition npcDefinition { get; private set; }

    private void Awake()
    {
        isManuellDialogueStarted = false;
        isRoomAlreadyEntered = false;
        isDialoguePossible = true;
        // Reads the NPCDefinition from this same GameObject. Without one, StartDialogueTrigger
        // throws at its first line.
        npcDefinition = gameObject.GetComponent<NPCDefinition>();
    }

    // Use as soon as the dialogueTrigger is set to start on METHOD_STARTS_DIALOGUE 
    public void StartManuelDialogue()
    {
        if (dialogueTriggerType != EDialogueTriggerType.MethodStartsDialogue)
        {
            Debug.Log("This method should only be used when EDialogueEvent: METHOD_STARTS_DIALOGUE is selected in DialogueTrigger");
            return;
        }
        
        isManuellDialogueStarted = true;
    }
    
    public void SetIsDialoguePossible(bool isPossible)
    {
        isDialoguePossible = isPossible;
    }
    
    public bool ChangeFile(TextAsset inkJson)
    {
        if (DialogueManager.GetInstance().isDialoguePlaying)
        {
            Debug.Log("Dialogue: Json File could not be changed, because there is still a dialogue playing");
            return false;
        }

        this.inkJson = inkJson;
        return true;
    }


    public void StartDialogueTrigger()
    {
        // The death check runs before the manager check and re-enables interaction, since no
        // dialogue will start.
        if (ProgressTracker.Instance.GetState(npcDefinition.deathKnowledge))
        {
            GameEvents.Instance.Notification(npcDefinition.Name + "  is dead", gameObject);
            InteractionManager.Instance.EnableInteraction();
            return;
        }

        if (DialogueManager.GetInstance() == null)
        {
            Debug.LogWarning("DialogueManager is not loaded now");
            return;
        }
        
        if (!DialogueManager.GetInstance().isDialoguePlaying && isDialoguePossible)
        {
            switch (dialogueTriggerType)
            {
                case EDialogueTriggerType.PlayerStartsDialogue:
                        // The NPC's world position, which DialogueManager projects to screen each
                        // frame to place the text box.
                        textPosition = transform.position;
                        StartCoroutine(
                            DialogueManager.GetInstance().EnterDialogueMode(inkJson, this, textPosition));
                        break;
                
                case EDialogueTriggerType.RoomStartsDialogue:
                    if (!isRoomAlreadyEntered)
                    {
                        textPosition = transform.position;
                        StartCoroutine(
                            DialogueManager.GetInstance().EnterDialogueMode(inkJson, this, textPosition));
                        // Set whenever this branch starts a dialogue, so later calls do nothing
                        // for the lifetime of this component.
                        isRoomAlreadyEntered = true;
                    }
                    break;
                
                case EDialogueTriggerType.MethodStartsDialogue:
                    if (isManuellDialogueStarted)
                    {
                        textPosition = transform.position;
                        StartCoroutine(
                            DialogueManager.GetInstance().EnterDialogueMode(inkJson, this, textPosition));
                        // Cleared after starting, so each StartManuelDialogue call allows one
                        // dialogue.
                        isManuellDialogueStarted = false;
                    }
                    break;
            }
        }
    }
}
