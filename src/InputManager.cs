/*
 * Receives Input System action callbacks, keeps movement and sprint state for other components to
 * poll, and forwards button presses to GameEvents.Instance. Most handlers act only on the
 * performed phase, so each press is forwarded once. Awake subscribes ChangeInput to
 * GameEvents.Instance, so that instance must exist by then, and OnDestroy removes the
 * subscription. PlayerManager calls HandleAllInput, which copies the stored vector into the
 * vertical and horizontal values that PlayerLocomotion reads.
 */
using UnityEngine;

using UnityEngine.InputSystem;

public class InputManager : MonoBehaviour
{
    public Vector2 movementInput;
    public float verticalInput;
    public float horizontalInput;

    PlayerInput input;

    public bool sprinting;


    void Awake()
    {
        input = GetComponent<PlayerInput>();

        GameEvents.Instance.OnChangeInput += ChangeInput;
    }
    void OnDestroy()
    {
        GameEvents.Instance.OnChangeInput -= ChangeInput;
    }
    public void HandleAllInput()
    {
        HandleMovementInput();
    }

    private void HandleMovementInput()
    {
        verticalInput = movementInput.y;
        horizontalInput = movementInput.x;
    }


    /// <summary>
    /// Only performed callbacks update movementInput, while started and canceled callbacks leave
    /// the last stored vector in place.
    /// </summary>
    public void ReadMovement(InputAction.CallbackContext context)
    {
        if (!context.performed)
            return;

        movementInput = context.ReadValue<Vector2>();
    }

    /// <summary>
    /// sprinting is true from the started phase until the canceled phase, so it follows the button
    /// being held.
    /// </summary>
    public void Sprint(InputAction.CallbackContext context)
    {
        if (context.started)
            sprinting = true;
        else if (context.canceled)
            sprinting = false;
    }

    /// <summary>
    /// Switching the PlayerInput's current map by name changes which map's bindings are active and
    /// raise these callbacks afterwards.
    /// </summary>
    public void ChangeInput(string actionMap)
    {
        Debug.Log($"{input.currentActionMap} -> {actionMap}");
        input.SwitchCurrentActionMap(actionMap);
    }

    public void Pause(InputAction.CallbackContext context)
    {
        if (!context.performed)
            return;

        Debug.Log("Called");
        GameEvents.Instance.PauseTimeloop();
        this.enabled = false;
    }

    public void Interact(InputAction.CallbackContext context)
    {
        if (!context.performed)
            return;

        GameEvents.Instance.Interact();
    }

    public void Inspect(InputAction.CallbackContext context)
    {
        if (!context.performed)
            return;

        GameEvents.Instance.Inspect();
    }

    public void Close(InputAction.CallbackContext context)
    {
        if (!context.performed)
            return;

        GameEvents.Instance.Close();
    }

    public void UseItem(InputAction.CallbackContext context)
    {
        if (!context.performed)
            return;

        GameEvents.Instance.UseItem();
    }

    public void BasicInteraction(InputAction.CallbackContext context)
    {
        if (!context.performed)
            return;

        GameEvents.Instance.BasicInteraction();
    }

    public void SkipDialogue(InputAction.CallbackContext context)
    {
        if (!context.performed)
            return;

        GameEvents.Instance.SkipDialogue();
    }

    public void OpenJournal(InputAction.CallbackContext context)
    {
        if (!context.performed)
            return;

        GameEvents.Instance.OpenJournal();
    }

    public void CloseJournal(InputAction.CallbackContext context)
    {
        if (!context.performed)
            return;

        GameEvents.Instance.CloseJournal();
    }

    /// <summary>
    /// The same call is made on press and on release, so GameEvents receives one
    /// FastForwardTimeloop call at each edge of the hold. The performed phase is ignored here.
    /// </summary>
    public void Wait(InputAction.CallbackContext context)
    {
        if (context.started)
            GameEvents.Instance.FastForwardTimeloop();
        else if (context.canceled)
            GameEvents.Instance.FastForwardTimeloop();
    }

    public void CycleItem(InputAction.CallbackContext context)
    {
        // This log comes before the phase check, so it prints for every phase, not just performed.
        Debug.Log("pressed cycle item");
        if (!context.performed)
            return;

        // The action's float value is passed on unchanged, so its sign and size come straight from
        // the binding.
        GameEvents.Instance.CycleItem(context.ReadValue<float>());
    }

    public void CycleJournalTab(InputAction.CallbackContext context)
    {
        Debug.Log("pressed cycle item");
        if (!context.performed)
            return;

        GameEvents.Instance.CycleJournalTab(context.ReadValue<float>());
    }

    public void DropItem(InputAction.CallbackContext context)
    {
        if (!context.performed)
            return;
        // As with CycleItem, the raw float value of the action is passed to GameEvents as is.
        GameEvents.Instance.DropItem(context.ReadValue<float>());
    }

    public void Continue(InputAction.CallbackContext context)
    {
        if (!context.performed)
            return;

        GameEvents.Instance.Continue();
    }
}
