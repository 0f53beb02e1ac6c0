/*
 * First-person mouse look. Vertical mouse movement pitches this transform, clamped to ±90 degrees,
 * and horizontal movement yaws playerBody around the up axis.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    private float xRotation = 0f;
    public float mouseSensitivity;

    public Transform playerBody;

    private void Update()
    {
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;

        // The mouse Y value is subtracted because a negative X rotation tilts the view upward.
        xRotation -= mouseY;

        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);

        playerBody.Rotate(Vector3.up * mouseX);
    }
}
