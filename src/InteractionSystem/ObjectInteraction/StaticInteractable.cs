/*
 * Data-driven interactable: three inspector lists of InteractionScenario, one per menu button, and
 * a button is visible only when its list is non-empty. On a press, HandleInteractionCase takes the
 * first scenario whose requirements hold, checking only the first when tryOtherScenarios is false.
 * It then either rewards the player or shows the first scenario's negative text. Requirements and
 * rewards go through ProgressTracker and InventoryManager, and every press ends by re-enabling
 * interaction after its delay.
 */
using System.Collections.Generic;
using System.Linq;
using Progress;
using InventorySystem;
using UnityEngine;
using UnityEngine.Events;

namespace InteractionSystem.ObjectInteraction
{
    /// <summary>
    /// One requirement-and-response record: a None or null requirement is not checked, and a None
    /// or null reward grants nothing.
    /// </summary>
    [System.Serializable]
    public class InteractionScenario {
        [Header("Requirements")]
        [Tooltip("Required state for a positive interaction")]
        public ObjectState requiredState;
        [Tooltip("Required knowledge for a positive interaction")]
        public Knowledge requiredKnowledge;
        [Tooltip("Required item for a positive interaction")]
        public Item requiredItem;
        [Header("Responses")]
        [Tooltip("Whether the item is consumed on interaction")]
        public bool consumesItem;
        [Tooltip("Knowledge gained on positive interaction")]
        public Knowledge unlockedKnowledge;
        [Tooltip("ObjectState triggered on positive interaction")]
        public ObjectState triggeredObjectState;
        [Tooltip("Item received on positive interaction")]
        public Item gainedItem;
        /// <summary>
        /// One-time scenarios are removed from all three lists after their first positive response.
        /// </summary>
        [Tooltip("Whether the interaction can be repeated")]
        public bool oneTime;
        [Tooltip("Text response when requirements are met")]
        [TextArea] public string positiveText;
        [Tooltip("Text response when requirements are not fulfilled")]
        [TextArea] public string negativeText;
        [Header("Trigger other scripts")]
        [Space]
        [Tooltip("Triggers actions on successful interaction")]
        public UnityEvent onPositiveInteraction;
        [Tooltip("Triggers on negative interaction")]
        public UnityEvent onNegativeInteraction;
        [Tooltip("Path to fmod event to trigger sound on positive interaction")]
        public string audioResponse;
    }
    
    /**
     * Has multiple interaction scenarios, which it compares with the current knowledge to find out which of them fits best
     */
    public class StaticInteractable : Interactable
    {
        [Tooltip("Scenarios for Inspect (top button)")]
        [SerializeField] protected List<InteractionScenario> inspectScenarios = new();

        [Tooltip("Scenarios for use (left button)")]
        [SerializeField] protected List<InteractionScenario> useScenarios = new();

        [Tooltip("Scenarios for basic interaction (bottom button)")]
        [SerializeField] protected List<InteractionScenario> basicScenarios = new();
        
        [Header("Interaction scenarios")]
        [Tooltip("If true, triggers the first scenario, which fulfills the requirement or the first one if none do\n\nIf false, only checks first scenario. FIFO")]
        [SerializeField] protected bool tryOtherScenarios;

        /// <summary>
        /// Sealed along with the checks below, so subclasses customise only through the virtual
        /// requirement, response and reward methods.
        /// </summary>
        public sealed override void Interact(Interactor actor) {
            base.Interact(actor);
        }
        
        protected sealed override bool IsInspectVisible(Interactor actor) => inspectScenarios.Count > 0;
        protected sealed override bool IsUseVisible(Interactor actor) => useScenarios.Count > 0;
        protected sealed override bool IsBasicVisible(Interactor actor) => basicScenarios.Count > 0;
        /// <summary>
        /// Inspect and basic are always available, so their presses always run and choose positive
        /// or negative inside HandleInteractionCase; only use can be unavailable, which makes
        /// OptionsModal shake its button.
        /// </summary>
        protected sealed override bool CanInspect(Interactor actor) => true;
        protected sealed override bool CanUse(Interactor actor) {
            // Mirrors HandleInteractionCase: any scenario counts with tryOtherScenarios, otherwise
            // only the first, so use is available when a press would respond positively at that
            // moment.
            return tryOtherScenarios? useScenarios.Any(CheckRequirements) : CheckRequirements(useScenarios[0]);
        }
        protected sealed override bool CanBasic(Interactor actor) => true;
        
        protected sealed override string GetInspectTooltip(Interactor actor) => base.GetInspectTooltip(actor);
        protected sealed override string GetUseTooltip(Interactor actor) => base.GetUseTooltip(actor);
        protected sealed override string GetBasicTooltip(Interactor actor) => base.GetBasicTooltip(actor);
        
        protected sealed override void OnInspect(Interactor actor)
        {
            HandleInteractionCase(inspectScenarios);
        }
        

        protected sealed override void OnUse(Interactor actor)
        {
            HandleInteractionCase(useScenarios);
        }

        protected sealed override void OnBasic(Interactor actor)
        {
            HandleInteractionCase(basicScenarios);
        }

        protected virtual bool CheckRequirements(InteractionScenario scenario) {
            // The item must be the active item, not merely held in the inventory.
            var hasKnowledge = scenario.requiredKnowledge == Knowledge.None ||
                               ProgressTracker.Instance.HasKnowledge(scenario.requiredKnowledge);
            var hasState = scenario.requiredState == ObjectState.None || ProgressTracker.Instance.GetState(scenario.requiredState);
            var hasItem = scenario.requiredItem == null || InventoryManager.Instance.GetActiveItem() == scenario.requiredItem;
            return hasKnowledge && hasState && hasItem;
        }

        protected virtual void HandleInteractionCase(List<InteractionScenario> scenarioList)
        {
            // Example: scenario A needs a key, B needs nothing, and the key isn't active. With
            // tryOtherScenarios B responds positively; without it the loop stops after A and A's
            // negative text is shown.
            foreach (var c in scenarioList) {
                var canRespond = CheckRequirements(c);
                if (canRespond) {
                    RespondPositively(c);
                    InteractionManager.Instance.EnableInteraction();
                    return;
                }

                
                if (!tryOtherScenarios) break; //only check the first automatically
            }
            // Needs a non-empty list: with none, scenarioList[0] throws.
            RespondNegatively(scenarioList[0]);
            // Both branches re-enable interaction after the delay, since choosing an available
            // option disabled it.
            InteractionManager.Instance.EnableInteraction();
        }
        
        protected virtual void RespondPositively(InteractionScenario scenario) {
            // Rewards come before ConsumeIfNecessary, so a one-time scenario still grants
            // everything before it is removed.
            HandleReward(scenario);
            ConsumeIfNecessary(scenario);
            GameEvents.Instance.Notification(scenario.positiveText, gameObject);
            scenario.onPositiveInteraction?.Invoke();
        }

        protected virtual void RespondNegatively(InteractionScenario scenario) {
            GameEvents.Instance.Notification(scenario.negativeText, gameObject);
            scenario.onNegativeInteraction?.Invoke();
        }

        protected virtual void ConsumeIfNecessary(InteractionScenario scenario) {
            if (scenario.consumesItem && scenario.requiredItem != null) {
                // A consuming scenario without a required item removes nothing.
                InventoryManager.Instance.Remove(scenario.requiredItem);
            }

            if (scenario.oneTime) {
                // Removing from all three lists covers a scenario shared between lists; when a
                // list empties, its button is no longer shown.
                inspectScenarios.Remove(scenario);
                useScenarios.Remove(scenario);
                basicScenarios.Remove(scenario);
            }
        }

        protected virtual void HandleReward(InteractionScenario scenario) {
            if (scenario.gainedItem != null) {
                InventoryManager.Instance.Add(scenario.gainedItem);
            }

            if (scenario.unlockedKnowledge != Knowledge.None) {
                ProgressTracker.Instance.UnlockKnowledge(scenario.unlockedKnowledge);
            }

            if (scenario.triggeredObjectState != ObjectState.None) {
                // The triggered state is only ever set to true here.
                ProgressTracker.Instance.SetState(scenario.triggeredObjectState, true);
            }
        }
    }
}
