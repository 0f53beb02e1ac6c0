using System.Linq;

/// <summary>
/// Answers whether the NPC in the running dialogue takes an item, and writes the answer into the
/// story as currentItem (1 or 0) so the ink can branch on it.
/// </summary>
public static class DialogueIntegrate
{
    private const string CURRENT_ITEM_VARIABLE = "currentItem";

    /// <summary>
    /// Taken only when it is the item the Inventory tag asked for and the NPC needs it from that
    /// entry's startTime in loop time on.
    /// </summary>
    public static bool AskNpcAboutItem(int itemId)
    {
        var dialogueManager = DialogueManager.GetInstance();
        var loopTime = dialogueManager.currentTimeloopManager.currentTimeProperty;
        var isTaken = itemId == DialogueManager.neededItemId &&
                      dialogueManager.dialogueTrigger.npcDefinition.neededItems
                          .Any(entry => entry.itemID == itemId && loopTime >= entry.startTime);

        dialogueManager.dialogueVariables.UpdateSingleVariableInStory(dialogueManager.currentStory, CURRENT_ITEM_VARIABLE, isTaken ? 1 : 0);
        return isTaken;
    }
}
