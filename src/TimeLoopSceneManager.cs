/*
 * Drives the scene changes named by game events: main menu, gameplay, return to the menu and the
 * timeloop reset. All scenes load additively. Gameplay loads hold activation until every scene is
 * ready, activate them together, and raise ManualAwake once all are done. Every Unity scene load
 * is also forwarded to GameEvents.SceneLoaded as a scene name, which SaveSystem listens to.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimeLoopSceneManager : MonoBehaviour
{
    // Don't change order of scenes
    static readonly string[] MENU_SCENES = { "MainMenu" };
    static readonly string[] GAMEPLAY_STATION_ALL = { "SpaceStationPrototype", "DialogueSystem", "Inventory" };
    /// <summary>
    /// The reset uses this list as both the unload and the load set, so the same scenes are torn
    /// down and loaded again.
    /// </summary>
    static readonly string[] GAMEPLAY_STATION_TIMELOOP = { "SpaceStationPrototype", "DialogueSystem", "Inventory" };

    private void Start()
    {
        // Hook up events to methods
        GameEvents.Instance.OnLoadMainMenu += LoadMainMenu;
        GameEvents.Instance.OnLoadGameplay += LoadGameplay;
        GameEvents.Instance.OnTriggerTimeloop += ReloadGameplayTimeloop;
        GameEvents.Instance.OnReturnToMainMenu += ReturnToMainMenu;

        //Subscribes to the "SceneLoaded" method once the scene has finished loading
        SceneManager.sceneLoaded += SceneLoaded;
    }

    private void OnDestroy()
    {
        GameEvents.Instance.OnLoadMainMenu -= LoadMainMenu;

        GameEvents.Instance.OnLoadGameplay -= LoadGameplay;
        GameEvents.Instance.OnTriggerTimeloop -= ReloadGameplayTimeloop;
        GameEvents.Instance.OnReturnToMainMenu -= ReturnToMainMenu;

        SceneManager.sceneLoaded -= SceneLoaded;
    }



    //Loading main menu
    private void LoadMainMenu()
    {
        Debug.Log("Loading Menu scenes");
        // No unloads, so any loaded gameplay scenes stay; the returned operations are not awaited.
        ChangeScene(new string[] { }, MENU_SCENES);
    }

    //Loading the gameplay scenes
    private void LoadGameplay()
    {
        Debug.Log("Loading Gameplay scenes");
        List<AsyncOperation> sceneLoaders = ChangeSceneWaitForAllToLoad(new string[] { }, GAMEPLAY_STATION_ALL);
        StartCoroutine(SendManualAwakeAfterLoading(sceneLoaders));
    }

    //Returns back to the main menu from the gameplay scenemanager
    private void ReturnToMainMenu()
    {
        Debug.Log("Loading Gameplay scenes");
        // Only unloads; no scene is loaded by this call.
        ChangeScene(GAMEPLAY_STATION_ALL, new string[] { });
    }

    //The timeloop restarting the gameplay, which also makes the manual awake get triggered
    private void ReloadGameplayTimeloop()
    {
        Debug.Log("loooping");
        // Unload and load requests are issued back to back without waiting for the unloads to
        // finish.
        List<AsyncOperation> sceneLoaders = ChangeSceneWaitForAllToLoad(GAMEPLAY_STATION_TIMELOOP, GAMEPLAY_STATION_TIMELOOP);
        StartCoroutine(SendManualAwakeAfterLoading(sceneLoaders));
    }

    //Main play loading, unloads all of the scenes fields and than loads all of the given ones
    private List<AsyncOperation> ChangeScene(string[] scenesToUnload, string[] scenesToLoad)
    {
        foreach (string scene in scenesToUnload)
        {
            // Names that are not currently loaded are simply skipped.
            if (SceneManager.GetSceneByName(scene).isLoaded)
                SceneManager.UnloadSceneAsync(scene);
        }
        List<AsyncOperation> loadedScenes = new List<AsyncOperation>();
        foreach (string scene in scenesToLoad)
        {
            loadedScenes.Add(SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive));
        }

        return loadedScenes;
    }

    //Sends the message that a specific scene has been loaded
    //Needs Unity to trigger it, since it is just declared here
    private void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Runs for every scene Unity loads, including each one activated by the methods above.
        GameEvents.Instance.SceneLoaded(scene.name);
    }


    // Load scenes without immediate activation -> loading finishes before showing
    private List<AsyncOperation> ChangeSceneWaitForAllToLoad(string[] scenesToUnload, string[] scenesToLoad)
    {
        foreach (string scene in scenesToUnload)
        {
            if (SceneManager.GetSceneByName(scene).isLoaded)
                SceneManager.UnloadSceneAsync(scene);
        }
        List<AsyncOperation> loadedScenes = new List<AsyncOperation>();
        foreach (string scene in scenesToLoad)
        {
            AsyncOperation sceneToLoad = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
            // With activation held, Unity stops a load's progress at 0.9 until
            // allowSceneActivation is set true.
            sceneToLoad.allowSceneActivation = false;
            loadedScenes.Add(sceneToLoad);
        }

        return loadedScenes;
    }

    private IEnumerator SendManualAwakeAfterLoading(List<AsyncOperation> operations)
    {
        // Phase one: wait until every load reaches 0.9. An empty list skips both waits, and
        // ManualAwake fires at once.
        while (operations.Any(op => op.progress < 0.9f))
        {
            yield return null;
        }
        foreach (var op in operations)
        {
            // Activation is released for all scenes in the same frame, so none becomes active
            // before the others have finished loading.
            op.allowSceneActivation = true;
        }
        while (operations.Any(op => !op.isDone))
        {
            yield return null;
        }
        Debug.Log("Scenes finished loading");
        // Raised only after every operation reports isDone, so listeners can rely on all loaded
        // scenes being active.
        GameEvents.Instance.ManualAwake();
    }

    private IEnumerator ChangeSceneBackground(string[] scenesToUnload, string[] scenesToLoad)
    {
        List<AsyncOperation> loadSceneOperations = new List<AsyncOperation>();
        foreach (string scene in scenesToLoad)
        {
            loadSceneOperations.Add(LoadSceneInBackground(scene));
        }

        while (!loadSceneOperations.Any(op => op.progress < 0.9))
        {
            foreach (var loadSceneOperation in loadSceneOperations)
            {
                Debug.Log("Progress for: " + loadSceneOperation + ": " + loadSceneOperation.progress);
            }
            yield return null;
        }

        Debug.Log("unloading scenes");
        foreach (string scene in scenesToUnload)
        {
            AsyncOperation unloadOp = UnloadScene(scene);
            // Yielding an AsyncOperation waits for that unload to finish, so unloads run one after
            // another; a null from UnloadScene waits one frame.
            yield return unloadOp;
        }

        foreach (var loadSceneOperation in loadSceneOperations)
        {
            loadSceneOperation.allowSceneActivation = true;
        }
    }

    private AsyncOperation LoadSceneInBackground(string scene)
    {
        AsyncOperation sceneToLoad = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
        sceneToLoad.allowSceneActivation = false;

        return sceneToLoad;
    }

    private AsyncOperation UnloadScene(string scene)
    {
        if (SceneManager.GetSceneByName(scene).isLoaded)
            return SceneManager.UnloadSceneAsync(scene);

        Debug.LogError("Scene: " + scene + " should be loaded, but is not");
        // The caller receives null for a scene that is not loaded.
        return null;
    }
}
