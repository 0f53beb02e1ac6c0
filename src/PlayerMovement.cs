/*
 * First-person controller on the legacy Input Manager. Each frame it moves the CharacterController
 * by the Horizontal and Vertical axes relative to this transform, then applies jumping and gravity
 * as a second, vertical Move. playerControls is only enabled and disabled along with the
 * component, and Update never reads it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMovement : MonoBehaviour
{
    public CharacterController controller;

    public float playerMovementSpeed = 12f;
    public float gravity = -9.81f;
    public float jumpHeight = 3f;
    public float groundDistance = 0.4f;

    public Transform groundCheck;

    public LayerMask groundMask;


    Vector3 velocity;
    bool isGrounded;

    public InputAction playerControls;


    private void OnEnable()
    {
        playerControls.Enable();
    }

    private void OnDisable()
    {
        playerControls.Disable();
    }

    // Update is called once per frame
    void Update()
    {
        isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);


        if (isGrounded && velocity.y < 0)
        {
            // Setting a small negative value instead of zero keeps the controller pressed onto the
            // ground while grounded.
            velocity.y = -2f;
        }

        var horizontalMovement = Input.GetAxisRaw("Horizontal");
        var verticalMovement = Input.GetAxisRaw("Vertical");

        var movement = transform.right * horizontalMovement + transform.forward * verticalMovement;
        controller.Move(movement * playerMovementSpeed * Time.deltaTime);

        if (Input.GetButtonDown("Jump") && isGrounded)
        {
            // This follows v = √(2gh): a height of 3 with gravity −9.81 gives √58.86 ≈ 7.67
            // upward.
            velocity.y = Mathf.Sqrt(jumpHeight * -2 * gravity);
        }

        // Adding gravity into velocity.y every frame, then moving by velocity × deltaTime, makes
        // the fall accelerate.
        velocity.y += gravity * Time.deltaTime;

        controller.Move(velocity * Time.deltaTime);
    }

    public void OnInteract()
    {
        Debug.Log("Interacting...");
    }
}
