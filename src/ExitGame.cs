/*
 * Quits the application through a static call to Application.Quit.
 */
using UnityEngine;

public class ExitGame : MonoBehaviour
{
    public static void ExitTheGame()
    {
        Application.Quit();
    }
}
