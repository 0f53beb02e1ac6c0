/*
 * Pins a UI panel over a world object: each frame Update projects the target's position through
 * the set camera, or Camera.main when none is set, to screen coordinates and moves the panel
 * there.
 */
using UnityEngine;

namespace InteractionSystem.GUI {
    public abstract class AttachableModal : MonoBehaviour {
        [SerializeField] protected GameObject target;
        [SerializeField] protected Camera viewportCamera;
        protected void Start() {
            Debug.Log("Set up camera");
            viewportCamera = viewportCamera != null ? viewportCamera : Camera.main;
        }

        protected void Update() {
            viewportCamera = viewportCamera != null ? viewportCamera : Camera.main;

            if (target != null) {
                transform.position = viewportCamera.WorldToScreenPoint(target.transform.position);
            }
        }
    }
}
