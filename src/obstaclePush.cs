/*
 * When this object's CharacterController hits a collider that has a Rigidbody, applies an impulse
 * of forceMagnitude pushing that body horizontally away from this object, applied at this object's
 * position.
 */
using UnityEngine;

public class obstaclePush : MonoBehaviour
{
    [SerializeField] private float forceMagnitude = 1f;

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        Rigidbody rigidBody = hit.collider.attachedRigidbody;
        //attached already mass, make sure each objec etc ahs rigidbody

        if (rigidBody != null)
        {
            Vector3 forceDirection = hit.gameObject.transform.position - transform.position;
            // Zeroing y keeps the push horizontal, and normalizing makes its strength depend only
            // on forceMagnitude, not on distance.
            forceDirection.y = 0;
            forceDirection.Normalize();

            rigidBody.AddForceAtPosition(forceDirection * forceMagnitude, transform.position, ForceMode.Impulse);

        }
    }
}
