/*
 * Keeps outlines on nearby interactables in step with each scan. Outlines no longer near are
 * switched off, and every near one gets the generic colour and width. The closest is then restyled
 * with the special values. Keeping the previous scan's outlines is what lets the ones that dropped
 * out be found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InteractionSystem.GUI {
    [Serializable]
    public class OutlineHandler {
        [SerializeField] private Color genericColor = new Color(0.98f, 0.98f, 0.98f);
        [SerializeField] private Color specialColor = new Color(0.86f, 0.15f, 0.15f);
        [SerializeField] private float outlineThiccnessGeneric = 0.5f;
        [SerializeField] private float outlineThiccnessSpecial = 0.5f;
        [SerializeReference] private readonly List<Outline> previousOutlines = new();


        public void SetNearby(List<Interactable> objects, Interactable closest) {
            var newOutlines = objects.Select(o => o.GetComponent<Outline>()).ToList();
            //disable necessary
            foreach (var outline in previousOutlines.Except(newOutlines)) {
                DisableOutline(outline);
            }

            //enable all nearby
            foreach (var outline in newOutlines) {
                EnableOutline(outline);
            }

            // The closest is also in objects, so it is enabled twice and the second, special
            // styling wins: three nearby objects give two generic outlines and one special.
            if (closest != null) {
                var outline = closest.GetComponent<Outline>();
                EnableOutline(outline, true);
            }

            previousOutlines.Clear();
            previousOutlines.AddRange(newOutlines);
        }

        private void DisableOutline(Outline outline) {
            if (outline != null) {
                outline.enabled = false;
            }
        }

        private void EnableOutline(Outline outline, bool special = false) {
            outline.enabled = true;
            outline.OutlineColor = special? specialColor : genericColor;
            outline.OutlineWidth = special ? outlineThiccnessSpecial : outlineThiccnessGeneric;
        }
    }
}
