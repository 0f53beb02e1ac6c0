using InteractionSystem;
using UnityEngine;

namespace InteractionSystem.ObjectInteraction
{
    public class DoorInteractable : StaticInteractable
    {
        [SerializeField] private bool isLocked;
        protected override void RespondPositively(InteractionScenario scenario)
        {
            // Any basic or use scenario opens the door even when locked; an inspect scenario opens
            // it only when it is not locked. Checked before the base response removes a one-time one.
            bool opens = basicScenarios.Contains(scenario) || useScenarios.Contains(scenario) || !isLocked;
            base.RespondPositively(scenario);
            if (opens)
            {
                isLocked = false;
                Debug.Log("Sorry, this door should be open now, but theres no implementation, hence it disappears");
                // The door is removed from the scene instead of being animated open.
                Destroy(gameObject);
            }
        }
    }
}
