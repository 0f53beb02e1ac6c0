/*
 * Shows the hint panel over the nearest interactable and turns the interact input into an
 * interaction. Input calls Interact on the cached Interactor. Offers that come back on the
 * GameEvents bus with exactly one interaction are run here at once. Offers of several are left to
 * InteractionGUIHandler, which opens the options menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace InteractionSystem.GUI {
    public class HintModal : AttachableModal {
        private Interactor player;

        private void Start() {
            base.Start();
            GameEvents.Instance.OnInteract += HandleInteractInput;
            GameEvents.Instance.OnOfferInteractions += HandleInteractionResponse;
        }

        private void OnDestroy() {
            GameEvents.Instance.OnInteract -= HandleInteractInput;
            GameEvents.Instance.OnOfferInteractions -= HandleInteractionResponse;
        }

        /**
         * If exactly one Interaction is offered, disable this and run it directly
         */
        private void HandleInteractionResponse(List<Interaction> ia) {
            if (isActiveAndEnabled && ia.Count == 1) {
                SetEnabled(false);
                InteractionManager.Instance.DisableInteraction();
                ia[0].GetAction()();
            }
        }
        
        private void HandleInteractInput() {
            // Input is ignored while the hint is disabled or time is fast-forwarding, and the
            // Interactor is looked up once and then cached.
            if(enabled && TimeloopManager.GetInstance().gameState != TimeloopManager.TimeloopState.FastForward) {
                player = player != null ? player : FindObjectOfType<Interactor>();
                player.Interact();
            }
        }

        public void SetTarget(Interactable obj) {
            target = obj != null ? obj.gameObject : null;
        }

        public void SetEnabled(bool b) {
            if (enabled != b) {
                enabled = b;
                gameObject.SetActive(b);
            }
        }
    }
}
