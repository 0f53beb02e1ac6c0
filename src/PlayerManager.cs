/*
 * Gates the player's input and movement on dialogue and timeloop state. Update copies input only
 * while a DialogueManager exists and no dialogue is playing. FixedUpdate moves the player only
 * when the timeloop is not fast-forwarding, paused or looping and that same dialogue check passes.
 * In every other case, both methods ease the Animator's Speed toward zero.
 */
using UnityEngine;
using static TimeloopManager;

public class PlayerManager : MonoBehaviour
{
    InputManager inputManager;
    private PlayerLocomotion _playerLocomotion;
    Animator animator;

    private void Awake()
    {
        inputManager = GetComponent<InputManager>();
        _playerLocomotion = GetComponent<PlayerLocomotion>();
        animator = gameObject.GetComponent<Animator>();
    }

    void Update()
    {
        // When no DialogueManager instance exists, input is not copied either, because the null
        // check fails first.
        if (DialogueManager.GetInstance() != null && !DialogueManager.GetInstance().isDialoguePlaying)
        {
            inputManager.HandleAllInput();
        }
        else
        {
            animator.SetFloat("Speed", 0, 0.1f, Time.deltaTime);
        }
    }

    private void FixedUpdate()
    {
        if (TimeloopManager.GetInstance().gameState == TimeloopState.FastForward || TimeloopManager.GetInstance().gameState == TimeloopState.Paused || TimeloopManager.GetInstance().gameState == TimeloopState.Looping)
        {
            animator.SetFloat("Speed", 0, 0.1f, Time.deltaTime);
        }
        else if (DialogueManager.GetInstance() != null && !DialogueManager.GetInstance().isDialoguePlaying)
        {
            _playerLocomotion.HandleAllMovement();
        }
        else
        {
            animator.SetFloat("Speed", 0, 0.1f, Time.deltaTime);
        }

    }
}
