/*
 * A central event hub: each public method raises its matching On… event with its argument, and
 * nothing happens when no handler is subscribed. Awake puts this object in the static Instance, so
 * raisers and subscribers reach it through Instance once it has woken, and a later copy's Awake
 * replaces it. Handlers run synchronously on the raiser's stack in the order they subscribed, so
 * an exception in one skips the rest and reaches the raiser.
 */
using System;
using System.Collections.Generic;
using InteractionSystem;
using UnityEngine;

/// <summary>
/// Single event hub that outlives the gameplay scenes. Every raising method fires the matching
/// On… event; Notification shows through the dialogue notification display.
/// </summary>
public class GameEvents : MonoBehaviour
{
    /// <summary>
    /// Null until some GameEvents has run Awake, so a call through it before then throws.
    /// </summary>
    public static GameEvents Instance { get; private set; }

    /// <summary>
    /// The hub holds a reference to each handler, so a subscriber destroyed without unsubscribing
    /// is still called and kept alive.
    /// </summary>
    public event Action OnInteract;
    public event Action OnSkipDialogue;
    public event Action OnPauseTimeloop;
    public event Action OnFastForwardTimeloop;
    public event Action OnLoadMainMenu;
    public event Action OnLoadGameplay;
    public event Action OnReturnToMainMenu;
    public event Action OnTriggerTimeloop;
    public event Action OnTriggerTimeloopExplosion;
    public event Action OnManualAwake;
    public event Action<string> OnChangeInput;
    public event Action<string> OnSceneLoaded;
    public event Action OnOpenJournal;
    public event Action OnCloseJournal;
    public event Action OnUseItem;
    public event Action OnInspect;
    public event Action OnClose;
    public event Action OnBasicInteraction;
    public event Action OnContinue;
    public event Action<float> OnCycleItem;
    public event Action<float> OnCycleJournalTab;
    public event Action<float> OnDropItem;
    public event Action<string> OnDialogueNotification;
    public event Action<List<Interaction>> OnOfferInteractions;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// ?.Invoke reads the delegate once, so subscribing or unsubscribing inside a handler changes
    /// only later raises.
    /// </summary>
    public void Interact() => OnInteract?.Invoke();
    public void SkipDialogue() => OnSkipDialogue?.Invoke();
    public void PauseTimeloop() => OnPauseTimeloop?.Invoke();
    public void FastForwardTimeloop() => OnFastForwardTimeloop?.Invoke();
    public void LoadMainMenu() => OnLoadMainMenu?.Invoke();
    public void LoadGameplay() => OnLoadGameplay?.Invoke();
    public void ReturnToMainMenu() => OnReturnToMainMenu?.Invoke();
    public void TriggerTimeloop() => OnTriggerTimeloop?.Invoke();
    public void TriggerTimeloopExplosion() => OnTriggerTimeloopExplosion?.Invoke();
    public void ManualAwake() => OnManualAwake?.Invoke();
    public void ChangeInput(string actionMap) => OnChangeInput?.Invoke(actionMap);
    public void SceneLoaded(string scene) => OnSceneLoaded?.Invoke(scene);
    public void OpenJournal() => OnOpenJournal?.Invoke();
    public void CloseJournal() => OnCloseJournal?.Invoke();
    public void UseItem() => OnUseItem?.Invoke();
    public void Inspect() => OnInspect?.Invoke();
    public void Close() => OnClose?.Invoke();
    public void BasicInteraction() => OnBasicInteraction?.Invoke();
    public void Continue() => OnContinue?.Invoke();
    /// <summary>
    /// The float is forwarded unchanged; reading its sign or size is left to the handlers.
    /// </summary>
    public void CycleItem(float direction) => OnCycleItem?.Invoke(direction);
    public void CycleJournalTab(float direction) => OnCycleJournalTab?.Invoke(direction);
    public void DropItem(float direction) => OnDropItem?.Invoke(direction);
    public void DialogueNotification(string notification) => OnDialogueNotification?.Invoke(notification);
    /// <summary>
    /// The same list is handed on, not a copy, so a handler that edits it changes what later
    /// handlers and the caller see.
    /// </summary>
    public void OfferInteractions(List<Interaction> interactions) => OnOfferInteractions?.Invoke(interactions);

    /// <summary>
    /// The source object is not shown; the text goes to the one notification display there is.
    /// </summary>
    public void Notification(string notification, GameObject source) => DialogueNotification(notification);
}
