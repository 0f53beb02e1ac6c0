/// <summary>
/// Three dialogue trigger kinds, numbered 0 to 2 by declaration order.
/// </summary>
public enum EDialogueTriggerType
{
    PlayerStartsDialogue,
    RoomStartsDialogue,
    MethodStartsDialogue
}
