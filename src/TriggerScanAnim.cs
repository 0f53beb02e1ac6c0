/*
 * Starts the scan animation on request and drives one FMOD medical machine sound: opening
 * recreates the event with its on parameter at 1, and closing sets it to 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using FMODUnity;
using FMOD.Studio;

public class TriggerScanAnim : MonoBehaviour
{
    private Animator animator;
    private static string PLAYER_TAG = "Player";
    /// <summary>
    /// Static, so all scanners share one sound event.
    /// </summary>
    static EventInstance eventInstance;

    

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void InteractWithScanner() {
        // Trigger the animation
        animator.SetTrigger("startScan");
    }

    void OpenMedicalMachine() {
        // The sound of an earlier open is stopped and released before it is replaced.
        eventInstance.stop(STOP_MODE.ALLOWFADEOUT);
        eventInstance.release();
        eventInstance = RuntimeManager.CreateInstance("event:/World/medicalmachine");
        eventInstance.setParameterByName("isMedicalMachineOn", 1);
        eventInstance.start();

        // Makes the sound follow this scanner's position.
        RuntimeManager.AttachInstanceToGameObject(eventInstance, transform);
    }

    void CloseMedicalMachine() {
        // The event is not stopped here; only its parameter changes.
        eventInstance.setParameterByName("isMedicalMachineOn", 0);
    }
}
