/*
 * Radial menu of up to four buttons shown over the chosen object. SetOptions binds the offered
 * interactions to bottom, left and top, and a fixed Close to right, each stored as an Action
 * field. The four GameEvents button events invoke those fields, so clearing them silences the
 * buttons. An available choice closes the menu, blocks interaction and runs its action. An
 * unavailable one shakes its button, runs the action, and the menu closes through
 * InteractionManager when the shake ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace InteractionSystem.GUI {
    public class OptionsModal : AttachableModal {
        [SerializeField] private GUI.Option.OptionButton top;
        [SerializeField] private GUI.Option.OptionButton bottom;
        [SerializeField] private GUI.Option.OptionButton left;
        [SerializeField] private GUI.Option.OptionButton right;

        [SerializeField] private TextMeshProUGUI textTop;
        [SerializeField] private TextMeshProUGUI textBottom;
        [SerializeField] private TextMeshProUGUI textLeft;
        private Action actionRight;
        private Action actionTop;
        private Action actionLeft;
        private Action actionBottom;

        [SerializeField] private Image backgroundImage;
        [SerializeField] private Sprite BgTopOpen;
        [SerializeField] private Sprite BgAllOpen;
        [SerializeField] private Sprite BgLeftTopRightOpen;
        [SerializeField] private Sprite BgTopBottomOpen;
        [SerializeField] private Sprite BgTopRightOpen;
        [SerializeField] private GameObject InteractionRejected;

        [SerializeField] private float shakeDistance = 10;
        [SerializeField] private float shakeDuration = 1;
        
        private Dictionary<GameObject, Vector3> originalPosition;

        private void Awake() {
            // Clears the actions before Start subscribes to the button events, so a press before
            // SetOptions does nothing.
            RemoveBindings();
        }

        private void Start() {
            GameEvents.Instance.OnInspect += HandleInspectButton;
            GameEvents.Instance.OnClose += HandleCloseButton;
            GameEvents.Instance.OnUseItem += HandleUseButton;
            GameEvents.Instance.OnBasicInteraction += HandleBasicInteractionButton;

            // Rest positions keyed by button object; Shake tweens around these so repeated shakes
            // don't drift, and only these four objects can be shaken.
            originalPosition = new Dictionary<GameObject, Vector3>();
            originalPosition.Add(top.gameObject, top.transform.localPosition);
            originalPosition.Add(left.gameObject, left.transform.localPosition);
            originalPosition.Add(bottom.gameObject, bottom.transform.localPosition);
            originalPosition.Add(right.gameObject, right.transform.localPosition);
            InteractionRejected.SetActive(false);
        }

        
        //there are probably better ways to do this, but needs to deal with removing bindings, so yeah?
        private void HandleInspectButton() {
            // Each button event runs whatever action is bound at that moment, or nothing once the
            // bindings are cleared.
            actionTop?.Invoke();
        }

        private void HandleCloseButton() {
            actionRight?.Invoke();
        }

        private void HandleUseButton() {
            actionLeft?.Invoke();
        }
        
        private void HandleBasicInteractionButton() {
            actionBottom?.Invoke();
        }
        
        

        private void OnDestroy() {
            RemoveBindings();
            GameEvents.Instance.OnInspect -= HandleInspectButton;
            GameEvents.Instance.OnClose -= HandleCloseButton;
            GameEvents.Instance.OnUseItem -= HandleUseButton;
            GameEvents.Instance.OnBasicInteraction -= HandleBasicInteractionButton;
        }

        public void SetOptions(List<Interaction> interactions) {
            RemoveBindings();

            // Takes the interactions in the order basic, use, inspect; a missing one hides its button.
            var botExist = _bindInteraction(interactions[0], bottom, ref actionBottom);
            // ElementAtOrDefault yields null past the end, which hides that button; the call above
            // on interactions[0] needs a non-empty list.
            var leftExist = _bindInteraction(interactions.ElementAtOrDefault(1), left, ref actionLeft);
            var uppExist = _bindInteraction(interactions.ElementAtOrDefault(2), top, ref actionTop);
            
            // Close hides the menu, then DisableInteraction cancels any pending enable and
            // EnableInteraction re-enables after the activation delay.
            actionRight = () => {
                SetEnabled(false);
                InteractionManager.Instance.DisableInteraction();
                InteractionManager.Instance.EnableInteraction();
            };
            right.SetText("Close");

            SetBackground(botExist, leftExist, uppExist);
        }

        /// <summary>
        /// Picks one of five sprites for the eight combinations of filled sides; Close is not a
        /// parameter. Some combinations reuse a sprite with a z rotation: left alone uses
        /// BgTopBottomOpen turned by -90 degrees, while the other cases get zero rotation.
        /// </summary>
        private void SetBackground(bool hasBot, bool hasLeft, bool hasTop) {
            Vector3 rotation = Vector3.zero;
            if (!hasBot && !hasLeft && !hasTop) {
                backgroundImage.sprite = BgTopOpen;
                rotation.z = -90;
            }
            else if (!hasBot && !hasLeft && hasTop) {
                backgroundImage.sprite = BgTopRightOpen;
            }
            else if (!hasBot && hasLeft && !hasTop) {
                backgroundImage.sprite = BgTopBottomOpen;
                rotation.z = -90;
            }
            else if (hasBot && !hasLeft && !hasTop) {
                backgroundImage.sprite = BgTopRightOpen;
                rotation.z = -90;
            }
            else if (!hasBot && hasLeft && hasTop) {
                backgroundImage.sprite = BgLeftTopRightOpen;
            }
            else if (hasBot && !hasLeft && hasTop) {
                backgroundImage.sprite = BgLeftTopRightOpen;
                rotation.z = -90;
            }
            else if (hasBot && hasLeft && !hasTop) {
                backgroundImage.sprite = BgLeftTopRightOpen;
                rotation.z = 180;
            }
            else {
                backgroundImage.sprite = BgAllOpen;
            }
            backgroundImage.transform.eulerAngles = rotation;
        }

        /// <summary>
        /// Binds one interaction to one button; ref lets the same code fill whichever action field
        /// belongs to that button. A null or invisible interaction hides the button and returns
        /// false for SetBackground.
        /// </summary>
        private bool _bindInteraction(IInteraction ia, GUI.Option.OptionButton opt, ref Action handleButtonInput) {
            if (ia != null && ia.GetIsVisible()) {
                opt.SetText(ia.GetTooltip());
                // Availability is checked when the button is pressed, not when the menu opens.
                handleButtonInput = () => {
                    if (ia.GetIsAvailable()) {
                        SetEnabled(false);
                        InteractionManager.Instance.DisableInteraction();
                        ia.GetAction()();
                    } else {
                        // The action still runs; for StaticInteractable an unavailable use yields
                        // its negative response.
                        Shake(opt.gameObject);
                        ia.GetAction()();
                    }
                };
                opt.Show();
                return true;
            }

            opt.Hide();
            return false;
        }

        private void RemoveBindings() {
            textBottom.text = "";
            textLeft.text = "";
            textTop.text = "";
            // With all four actions nulled, every button event is a no-op until SetOptions binds
            // again.
            actionBottom = null;
            actionLeft = null;
            actionRight = null;
            actionTop = null;
        }

        private void Shake(GameObject obj) {
            InteractionRejected.SetActive(true);
            var pos = originalPosition[obj];
            // Ten moves alternate between +shakeDistance and -shakeDistance from rest, each a
            // tenth of shakeDuration, then close eases back over half of it. With the defaults 10
            // and 1 this gives ten 0.1 s moves of 10 units and a 0.5 s return.
            int count = 10;
            var dur = shakeDuration / 10;

            void close() {
                LeanTween.moveLocalX(obj, pos.x, dur * 5);
                InteractionManager.Instance.DisableInteraction();
                InteractionManager.Instance.EnableInteraction();
                InteractionRejected.SetActive(false);
            }

            void forth() {
                if (count > 0) {
                    // The completion callbacks chain forth and back, and both decrement the count
                    // they share.
                    LeanTween.moveLocalX(obj, pos.x + shakeDistance, dur).setOnComplete(() => {back();});
                    count--;
                } else {
                    close();
                }
            }

            void back() {
                if (count > 0) {
                    LeanTween.moveLocalX(obj, pos.x - shakeDistance, dur).setOnComplete(forth);
                    count--;
                } else {
                    close();
                }
            }
            forth();
        }

        public void SetTarget(Interactable obj) {
            // A null target only logs a warning and keeps the previous target.
            if (obj != null) {
                target = obj.gameObject;
            } else {
                Debug.LogWarning("Invalid target for attachable UI");
            }
        }

        public void SetEnabled(bool b) {
            // A closed menu keeps no actions that the buttons' events could still run.
            if (!b) RemoveBindings();
            if (enabled != b) {
                enabled = b;
                gameObject.SetActive(b);
                // Only a real state change switches input, to "PlayerInteracting" while open and
                // back to "Player" when closed.
                GameEvents.Instance.ChangeInput(b ? "PlayerInteracting" : "Player");
            }
        }
    }
}
