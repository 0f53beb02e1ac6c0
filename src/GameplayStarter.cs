using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// As soon as this object starts, it asks GameEvents to load gameplay.
/// </summary>
public class GameplayStarter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GameEvents.Instance.LoadGameplay();
    }
}
