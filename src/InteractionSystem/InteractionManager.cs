/*
 * Singleton that gates interaction. It polls for an Interactor every HookInterval seconds until
 * one exists, then forwards its scans to the InteractionGUIHandler on the same GameObject unless
 * interaction is blocked. DisableInteraction blocks at once and disables the GUI and the
 * Interactor. EnableInteraction lifts the block only after activationDelaySeconds, through a
 * coroutine. The inspector flag override_isBlocked mirrors the block, and a change made by hand
 * drives these calls from Update.
 */
using System;
using System.Collections;
using UnityEngine;

namespace InteractionSystem {
    public class InteractionManager : MonoBehaviour {
        [Tooltip("Delays interaction activation to prevent repeating interactions accidentally")]
        [SerializeField] private float activationDelaySeconds = 1f;
        private float HookInterval = 0.5f;
        private static InteractionManager _instance;
        private bool interactionIsBlocked = false;

        [Tooltip("For play testing: overrides the internal \"isBlocked\" state")]
        [SerializeField] private bool override_isBlocked = false;
        
        private Interactor player = null;

        private GUI.InteractionGUIHandler interactionGUIHandler;

        public static InteractionManager Instance {
            get => _instance;
        }


        public bool InteractionIsBlocked {
            get => interactionIsBlocked;
        }

        private void Awake() {
            // A second instance throws, leaving the first one as Instance.
            if (_instance != null && this != _instance) {
                throw new InvalidOperationException($"Cannot create two instances of {GetType()}");
            }
            
            _instance = this;
            interactionGUIHandler = GetComponent<GUI.InteractionGUIHandler>();
        }

        private void Start() {
            // The GUI starts disabled; interaction is released after the usual delay.
            EnableInteraction();
        }

        private float Timer = 0;
        private void Update() {
            // Timer runs ahead by HookInterval at each check: from 0, a first frame of 0.02 s
            // triggers a check and leaves -0.48, so the next check comes about 0.5 s later.
            Timer += Time.deltaTime;
            if (Timer > 0) {
                Timer -= HookInterval;
                if (player == null) {
                    player = FindObjectOfType<Interactor>();
                    if (player != null) {
                        print("auto-assigned interactor");
                        player.OnNearbyInteractablesScanned += HandleScanUpdate;
                    }
                }
            }
            
            
            
            // Enable and Disable set both flags together, so only a manual inspector change makes
            // them differ here.
            if (override_isBlocked != interactionIsBlocked) {
                if (override_isBlocked) {
                    DisableInteraction();
                }
                else {
                    EnableInteraction();
                }
                // Set at once, although the enable started above still waits for its delay.
                interactionIsBlocked = override_isBlocked;
            }
        }

        private void HandleScanUpdate(System.Collections.Generic.List<Interactable> allNearby, Interactable closest) {
            if (interactionIsBlocked) return;
            interactionGUIHandler.SetNearby(allNearby, closest);
        }

        public void EnableInteraction() {
            // Each call starts its own coroutine; several calls before the delay ends each
            // re-enable in turn, and only DisableInteraction stops them.
            StartCoroutine(ReceiveInteractionInputsAfterInterval());
        }

        private IEnumerator ReceiveInteractionInputsAfterInterval() {
            yield return new WaitForSeconds(activationDelaySeconds);
            Debug.Log("Interaction enabled");
            interactionIsBlocked = false;
            override_isBlocked = false;
            interactionGUIHandler.SetEnabled(true);
            player.SetEnabled(true);
        }

        /// <summary>
        /// Takes effect at once, unlike enabling, and cancels a pending enable; player must already
        /// be assigned.
        /// </summary>
        public void DisableInteraction() {
            StopAllCoroutines();
            Debug.Log("Interaction disabled");
            interactionIsBlocked = true;
            override_isBlocked = true;
            interactionGUIHandler.SetEnabled(false);
            player.SetEnabled(false);
        }
    }
}
