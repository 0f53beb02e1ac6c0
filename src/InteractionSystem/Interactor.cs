/*
 * Scans for interactables around the player on every physics step and reports them. Each
 * FixedUpdate collects the Interactable components of colliders within interactionRadius and picks
 * the nearest. It stores that one for Interact and raises OnNearbyInteractablesScanned, even with
 * an empty list. Disabling the component stops FixedUpdate, so scans and events pause.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace InteractionSystem {
    public class Interactor : MonoBehaviour {
        [SerializeField] private float interactionRadius = 1.5f;
        private Interactable closestObject = null;
        [SerializeReference] private List<Collider> debugColliderList;

        //debug lol
        private void OnDrawGizmos() {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, interactionRadius);
        }

        

        //event which notifies any interested listeners and passes the found objects
        public event Action<List<Interactable>, Interactable> OnNearbyInteractablesScanned;

        private void FixedUpdate() {
            var nearby = Physics.OverlapSphere(transform.position, interactionRadius);
            // The Interactable list built next has one entry per collider, so an object with
            // several colliders in range appears more than once.
            debugColliderList = nearby.ToList();
            
            //find all Interactables nearby
            var nearbyInteractables = nearby.Select(col => col.GetComponent<Interactable>())
                .Where(obj => obj != null).ToList();
            
            //find the closest one
            closestObject = FindClosest(nearbyInteractables);
           
            //notify listeners, independent of if an object has been found, so they can react appropriately to losing sight
            OnNearbyInteractablesScanned?.Invoke(nearbyInteractables, closestObject);
        }

        /// <summary>
        /// Strict &lt; keeps the first of equally distant objects; an empty list returns null.
        /// </summary>
        Interactable FindClosest(List<Interactable> nearbyInteractables) {
            Interactable closestInteractable = null;
            float minDistance = float.PositiveInfinity;
            Vector3 currentPos = transform.position;

            foreach (Interactable obj in nearbyInteractables) {
                var distance = Vector3.Distance(currentPos,obj.transform.position);
                if (distance < minDistance) {
                    minDistance = distance;
                    closestInteractable = obj;
                }
            }
            return closestInteractable;
        }

        public void Interact() {
            // Acts on the object found by the most recent scan, not a fresh one.
            closestObject.Interact(this);
        }

        public void SetEnabled(bool b) {
            enabled = b;
        }
    }
}
