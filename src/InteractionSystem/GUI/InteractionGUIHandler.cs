/*
 * Drives the hint and options modals from proximity scans through a small state machine. Start
 * creates both modals, hidden, under the scene's Canvas. SetNearby shows the hint for the closest
 * object and moves it when the closest changes (Available), and hides both modals when nothing is
 * near (Idle). An offer of more than one interaction opens the options menu (Choosing), and later
 * scans then leave both modals alone. SetEnabled switches between Idle and Disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InteractionSystem.GUI {
    [Serializable]
    public class InteractionGUIHandler : MonoBehaviour {
        private enum InteractionState {
            Idle,
            Available,
            Choosing,
            Disabled
        }

        [SerializeField] public HintModal hintPrefab;
        [SerializeField] public OptionsModal optionsPrefab;
        private HintModal hintModal;
        private OptionsModal optionsModal;
        private Interactable closestObject;
        [SerializeField] private OutlineHandler outlineHandler = new OutlineHandler();

        private InteractionState currentState = InteractionState.Disabled;
        private bool isEnabled;


        private void Start() {
            GameEvents.Instance.OnOfferInteractions += HandleInteractionResponse;
            // FindObjectOfType returns null when no Canvas exists, so the scene needs one before
            // Start.
            var canvasRef = FindObjectOfType<Canvas>().transform;
            if (hintModal == null) {
                hintModal = Instantiate(hintPrefab, canvasRef);
                hintModal.SetEnabled(false);
                Debug.Log("[Interaction] Created hint gui");
            }

            if (optionsModal == null) {
                optionsModal = Instantiate(optionsPrefab, canvasRef);
                optionsModal.SetEnabled(false);
                Debug.Log("[Interaction] Created options gui");
            }
        }

        private void OnDestroy() {
            GameEvents.Instance.OnOfferInteractions -= HandleInteractionResponse;
        }

        public void SetNearby(List<Interactable> objects, Interactable closest) {
            // While disabled, scans are dropped entirely, so neither outlines nor closestObject
            // are updated.
            if (!enabled) return;
            
            outlineHandler.SetNearby(objects, closest);
            
            if (objects.Count == 0) {
                NothingNearby();
            }

            else if (currentState == InteractionState.Idle) {
                SetNewHint(closest);
            }

            else if (currentState == InteractionState.Available && closestObject != closest) {
                // Retargets only when the closest object changed; in Choosing nothing here runs,
                // so the open menu stays on the object it was opened for.
                SetNewHint(closest);
            }
            // Recorded in every state, so OpenOptionsModal anchors the menu to whatever was
            // closest when the offer arrived.
            closestObject = closest;
        }

        private void NothingNearby() {
            hintModal.SetEnabled(false);
            optionsModal.SetEnabled(false);
            closestObject = null;
            currentState = InteractionState.Idle;
        }

        private void SetNewHint(Interactable target) {
            currentState = InteractionState.Available;
            optionsModal.SetEnabled(false);
            hintModal.SetTarget(target);
            hintModal.SetEnabled(true);
        }

        private void HandleInteractionResponse(List<Interaction> interactions) {
            // HintModal runs a single interaction directly and an empty list is ignored, so only
            // two or more open the menu.
            if (interactions.Count > 1) {
                OpenOptionsModal(interactions);
                hintModal.SetEnabled(false);
            }
        }

        private void OpenOptionsModal(List<Interaction> interactions) {
            currentState = InteractionState.Choosing;
            optionsModal.SetOptions(interactions);
            optionsModal.SetTarget(closestObject);
            optionsModal.SetEnabled(true);
        }

        public void SetEnabled(bool b) {
            if (b) {
                enabled = true;
                // Enabling shows nothing by itself; the next SetNearby, now from Idle, puts up the
                // hint.
                currentState = InteractionState.Idle;
            }
            else {
                enabled = false;
                currentState = InteractionState.Disabled;
                hintModal.SetEnabled(false);
                optionsModal.SetEnabled(false);
            }
        }
    }
}
