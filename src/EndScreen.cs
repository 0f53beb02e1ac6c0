using Progress;
using UnityEngine;

public class EndScreen : MonoBehaviour
{
    [SerializeField] private GameObject prefab;
    

    private void Start()
    {
        // Instantiate a new GameObject as a child of this GameObject
        GameObject endScreen = Instantiate(prefab, transform);
        // The new child starts hidden; the prefab asset is left as it is.
        endScreen.SetActive(false);
    }

    private void OnDestroy()
    {
    }

    private void ExitWinSequence()
    {
        GameEvents.Instance.ChangeInput("Player");
        MainMenuManager.Instance.OnReturnedFromGameplayAtEnd();
    }

    public void StartWinSequence()
    {
        // Only marks the game as won. It does nothing when any condition is missing.
        if (CheckWinState())
        {
            ProgressTracker.Instance.SetState(ObjectState.GameWon, true);
        }
    }

    private bool CheckWinState()
    {
        // check for win conditions
        if (ProgressTracker.Instance.GetState(ObjectState.SystemAccessRestored) &&
            ProgressTracker.Instance.GetState(ObjectState.SystemResetCompleted) &&
            ProgressTracker.Instance.GetState(ObjectState.FixedDriveCore))
        {
            return true;
        }

        return false;
    }

}
