/*
 * Asks GameEvents to load the main menu once, when this object's Start runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuStarter : MonoBehaviour
{
    void Start()
    {
        GameEvents.Instance.LoadMainMenu();
    }
}
