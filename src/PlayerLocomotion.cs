/*
 * Moves and turns a CharacterController character relative to the main camera, using the stick
 * values InputManager stores. HandleAllMovement, called from PlayerManager's FixedUpdate, first
 * slerps the facing toward the input direction. It then applies a speed-scaled SimpleMove while
 * driving the Animator's Speed parameter and playback speed. Both steps call
 * ScaleInputToDeadzoneRange to remap stick length from the 0.2–0.95 band onto 0–1. Awake caches
 * sibling components and Camera.main, so a main camera must exist then.
 */
using UnityEngine;
using UnityEngine.InputSystem.XR;

public class PlayerLocomotion : MonoBehaviour
{
    private float movementSpeed = 6;
    /// <summary>
    /// x is the inner cutoff below which input counts as zero, and y is the stick length treated as
    /// full deflection.
    /// </summary>
    private Vector2 deadzone = new Vector2(0.2f, 0.95f);
    Vector3 _currentMovementSpeed = Vector3.zero;

    private InputManager inputManager;
    private Vector3 moveDirection;
    private Transform cameraObject;
    private CharacterController playerCharacterController;
    private float sprintSpeed = 6f;
    float SmoothTime = 0.3f;
    public CharacterController PlayerCharacterController
    {
        get { return playerCharacterController; }
    }

    public float rotationSpeed = 15;

    //animations
    float walkAnimationBaseSpeed = 3.5f;
    float minWalkAnimationSpeed = 0.9f;
    float sprintAnimationBaseSpeed = 8;
    Animator animator;
    float sprintThreshold = 0.95f;

    Vector2 inputValue;

    bool _keepRunning;



    void Awake()
    {
        inputManager = GetComponent<InputManager>();
        playerCharacterController = GetComponent<CharacterController>();
        cameraObject = Camera.main.transform;
        animator = GetComponent<Animator>();
    }

    void ScaleInputToDeadzoneRange()
    {
        Vector2 deadzone = this.deadzone;

        // With the band 0.2 to 0.95, the scale is 1 / 0.75 ≈ 1.333.
        float linearScale = 1 / (deadzone.y - deadzone.x);

        inputValue = inputManager.movementInput;
        // Apply the deadzone
        if (inputValue.magnitude < deadzone.x)
        {
            inputValue = Vector2.zero;
        }
        else
        {
            // The vector is shortened by the inner radius and then rescaled, so a length of 0.5
            // becomes (0.5 − 0.2) × 1.333 = 0.4 and a length of 0.95 becomes exactly 1.
            inputValue = inputValue - (deadzone.x * inputValue.normalized);
            inputValue *= linearScale;
        }
        // Apply the limiter, so the remapped length never exceeds 1
        if (inputValue.magnitude > 1)
            inputValue = inputValue.normalized;
    }

    private void HandleMovement()
    {
        // Camera forward is flattened onto the ground plane, while camera right is used as it is.
        // Normalize leaves a unit direction, or zero when there is no input; the length is applied
        // later from the deadzone-scaled input.
        moveDirection = new Vector3(cameraObject.forward.x, 0f, cameraObject.forward.z) * inputManager.verticalInput;
        moveDirection = moveDirection + cameraObject.right * inputManager.horizontalInput;
        moveDirection.Normalize();

        ScaleInputToDeadzoneRange();

        // The direction comes from the vertical and horizontal values copied in Update, while the
        // length comes from inputValue, which is read directly from movementInput.
        moveDirection = moveDirection * inputValue.magnitude;

        float moveSpeed = inputManager.sprinting ? sprintSpeed : movementSpeed;

        moveDirection = moveDirection * moveSpeed;

        // The Vector2 keeps x and world z, so when it is stored in the Vector3 field the world z
        // lands in its y and its z is 0. SimpleMove below reads that y back as z.
        _currentMovementSpeed = new Vector2(moveDirection.x, moveDirection.z);


        // animations
        float animationSmoothDampSpeed = playerCharacterController.velocity.magnitude / sprintSpeed;
        // At a velocity of 3, 3 / 6 × 2 = 1. Any nonzero result below 0.9 is raised to 0.9, while
        // standing still stays at 0.
        animationSmoothDampSpeed *= 2;
        if (animationSmoothDampSpeed < minWalkAnimationSpeed && animationSmoothDampSpeed != 0)
        {
            animationSmoothDampSpeed = minWalkAnimationSpeed;
        }
        // A damp time of 0.1 s eases the parameter toward the target instead of snapping it.
        animator.SetFloat("Speed", animationSmoothDampSpeed, 0.1f, Time.deltaTime);

        // Playback speed is velocity / 8 with a floor of 0.9: a velocity of 6 gives 0.75, which is
        // raised to 0.9, and even standing still plays at 0.9.
        animator.speed = playerCharacterController.velocity.magnitude / sprintAnimationBaseSpeed;
        if (animator.speed < minWalkAnimationSpeed)
        {
            animator.speed = minWalkAnimationSpeed;
        }

        // SimpleMove takes units per second, ignores the y component and applies gravity itself.
        playerCharacterController.SimpleMove(new Vector3(_currentMovementSpeed.x, 0f, _currentMovementSpeed.y));
    }

    private void HandleRotation()
    {
        Vector3 targetDir = Vector3.zero;

        // Rotation uses the remapped stick vector directly rather than the copied vertical and
        // horizontal values.
        ScaleInputToDeadzoneRange();

        // recalculate to make more sense with character orientation
        targetDir = new Vector3(cameraObject.forward.x, 0f, cameraObject.forward.z) * inputValue.y;
        targetDir += cameraObject.right * inputValue.x;
        targetDir.Normalize();

        // dont choose rotation direction magic when velocity is 0

        //let the player walk forward when he just starts moving
        if (targetDir == Vector3.zero)
        {
            // Falling back to the current facing keeps LookRotation from receiving a zero vector.
            targetDir = transform.forward;
        }

        Quaternion lookRot = Quaternion.LookRotation(targetDir);

        // In FixedUpdate, deltaTime is the fixed step, so 15 × 0.02 turns 0.3 of the remaining
        // angle each step.
        Quaternion playerRot = Quaternion.Slerp(transform.rotation, lookRot, rotationSpeed * Time.deltaTime);

        transform.rotation = playerRot;
    }

    public void HandleAllMovement()
    {
        HandleRotation();
        HandleMovement();
    }
}
