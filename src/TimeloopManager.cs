/*
 * Counts the seconds of the current timeloop and controls game speed. Update advances currentTime
 * with scaled time unless the loop is paused or looping. At duration it switches to Looping and
 * raises the explosion event. Pause and fast-forward events move between states through
 * ChangeGamestate, which sets Time.timeScale and physics simulation and remembers the last
 * unpaused state.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class TimeloopManager : MonoBehaviour
{
    [SerializeField]
    private float duration = 30f;

    public enum TimeloopState
    {
        Paused, Running, FastForward, Looping
    }

    public TimeloopState gameState = TimeloopState.Running;
    private TimeloopState prevState = TimeloopState.Running;

    [SerializeField]
    public float currentTime;

    [SerializeField, Range(1f, 30f)]
    private float fastForward = 5f;

    /// <summary>
    /// Set in Awake and returned by GetInstance, so callers get null before any Awake and the most
    /// recently woken instance afterwards.
    /// </summary>
    private static TimeloopManager instance;

    private PlayerInput _playerInput;

    private void Awake()
    {
        instance = this;
    }

    public static TimeloopManager GetInstance()
    {
        return instance;
    }

    public float currentTimeProperty { get { return currentTime; } }

    public float durationProperty { get { return duration; } }

    private void Start()
    {
        GameEvents.Instance.OnPauseTimeloop += Pause;
        GameEvents.Instance.OnFastForwardTimeloop += FastForward;

        currentTime = 0;

        // Resets speed and physics that a previous pause or fast forward may have changed.
        Physics.autoSimulation = true;
        Time.timeScale = 1;
    }

    private void OnDestroy()
    {
        GameEvents.Instance.OnPauseTimeloop -= Pause;
        GameEvents.Instance.OnFastForwardTimeloop -= FastForward;
    }

    private void Update()
    {
        if (gameState == TimeloopState.Paused || gameState == TimeloopState.Looping)
        {
            return;
        }

        // Time.deltaTime is scaled: with fastForward 5, one real second adds 5 to currentTime.
        currentTime += Time.deltaTime;

        if (currentTime >= duration)
        {
            Loop();
        }

        float debugCurrentTime = Mathf.Round(currentTime);
        if (debugCurrentTime > debugTime)
        {
            debugTime = debugCurrentTime;
        }
    }

    public void Loop()
    {
        Debug.Log("I'm loooooping");
        // Looping stops Update from counting, and timeScale 1 keeps the end sequence at normal
        // speed even from fast forward.
        Time.timeScale = 1;
        gameState = TimeloopState.Looping;
        GameEvents.Instance.ChangeInput("Looping");
        GameEvents.Instance.TriggerTimeloopExplosion();
    }

    private float debugTime = 0;

    public void Pause()
    {
        Debug.Log("called Pause");
        if (gameState != TimeloopState.Paused)
        {
            ChangeGamestate(TimeloopState.Paused);
            MainMenuManager.Instance.OnPaused();
        }
        else
        {
            // Restores whichever of Running or FastForward held before pausing; any other
            // prevState leaves the game paused.
            if(prevState == TimeloopState.Running)
            {
                ChangeGamestate(TimeloopState.Running);
            }else if (prevState == TimeloopState.FastForward)
            {
                ChangeGamestate(TimeloopState.FastForward);
            }
            MainMenuManager.Instance.OnUnpaused(false);
        }
    }

    private void FastForward()
    {
        Debug.Log("called FastForward");
        // Toggles only between Running and FastForward; the event is ignored while Paused or
        // Looping.
        switch (gameState)
        {
            case TimeloopState.Running:
                ChangeGamestate(TimeloopState.FastForward);
                break;

            case TimeloopState.FastForward:
                ChangeGamestate(TimeloopState.Running); 
                break;
        }
    }

    public void ChangeGamestate(TimeloopState nextGameState)
    {
        // prevState is not overwritten while paused, so unpausing returns to the state from before
        // the pause.
        if(gameState != TimeloopState.Paused)
        {
            prevState = gameState;
        }

        // Check if the player is talking
        if (gameState == TimeloopState.Paused && DialogueManager.GetInstance().isDialoguePlaying)
        {
            // While paused with a dialogue playing, no state change goes through, so the game
            // stays paused.
            return;
        }

        gameState = nextGameState;

        switch (nextGameState)
        {
            case TimeloopState.Paused:
                // Pausing stops physics but leaves Time.timeScale unchanged.
                Physics.autoSimulation = false;
                break;

            case TimeloopState.Running:
                Time.timeScale = 1;
                Physics.autoSimulation = true;
                break;

            case TimeloopState.FastForward:
                Time.timeScale = fastForward;
                Physics.autoSimulation = true;
                break;

            default:
                break;
        }
    }

    public bool IsPaused()
    {
        return gameState == TimeloopState.Paused;
    }
}
