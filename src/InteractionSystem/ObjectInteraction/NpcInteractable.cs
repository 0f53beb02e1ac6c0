/*
 * An NPC whose only interaction is dialogue. Interact does not call the base Interact; it offers
 * one interaction wrapping OnBasic. HintModal runs single offers directly, so the dialogue starts
 * at once. The inspect, use and basic checks all report false.
 */
using System;
using System.Collections.Generic;

namespace InteractionSystem.ObjectInteraction
{
    public class NpcInteractable : Interactable
    {
        private DialogueTrigger dialogueTrigger;


        protected override bool CanInspect(Interactor actor) => false;

        protected override bool CanUse(Interactor actor) => false;

        protected override bool CanBasic(Interactor actor) => false;


        protected override void OnInspect(Interactor actor){}
        protected override void OnUse(Interactor actor){}


        private void Start()
        {
            dialogueTrigger = GetComponentInChildren<DialogueTrigger>();
        }

        protected override void OnBasic(Interactor actor)
        {
            UnityEngine.Debug.Log("Triggered dialogue for NPC");
            dialogueTrigger.StartDialogueTrigger();
        }

        /**
        * I dont know enough. i do not care enough. This seems to be the best solution of all the bad ones(somehow)
        */
        public override void Interact(Interactor actor)
        {
            ForceSingleInteraction(() => OnBasic(actor));
        }

        private void ForceSingleInteraction(Action action)
        {
            Func<Action> actionGenerator = () => action;
            // Empty tooltip and two predicates that always return true; the generator hands back
            // the same wrapped action each time.
            Interaction ia = new Interaction(() => "", actionGenerator, () => true, () => true);
            GameEvents.Instance.OfferInteractions(new List<Interaction> { ia });
        }
    }
}
