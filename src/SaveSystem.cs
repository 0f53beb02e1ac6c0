/*
 * Persists game progress as a JSON file under Application.persistentDataPath and reapplies it when
 * the gameplay scene loads. Awake reads any existing file into saveData, and both Update and
 * application quit write a fresh export. The menu sets useSaveData or startNew beforehand, and the
 * scene-loaded event then either imports the save or initializes fresh progress.
 */
using System.IO;
using UnityEngine;

public class SaveSystem : MonoBehaviour
{
    [SerializeField]
    private float saveInterval = 120f;
    private SaveData saveData;
    private string PATH;

    public static SaveSystem Instance;

    private float timeSinceLastSave = 0f;

    private bool useSaveData;

    //for debugging
    public bool startNew;

    GameObject player;
    GameObject npcs;

    private void Awake()
    {
        Instance = this;
        PATH = Application.persistentDataPath + "/saveData.json";
        // A missing or unreadable file leaves saveData null, which HasSave and IsNewGame report.
        LoadData();
    }

    private void Start()
    {
        GameEvents.Instance.OnSceneLoaded += Loading;
    }

    private void Update()
    {
        // Time.deltaTime is scaled, so with saveInterval 120 and timeScale 5 an autosave happens
        // about every 24 real seconds.
        timeSinceLastSave += Time.deltaTime;

        if (timeSinceLastSave >= saveInterval)
        {
            Save();
            timeSinceLastSave = 0;
        }
    }

    private void Loading(string scene)
    {
        // Save data wins when both flags are set; any other scene name does nothing.
        if (scene == "SpaceStationPrototype" && useSaveData)
        {
            ApplySaveData();
        }
        else if (scene == "SpaceStationPrototype" && startNew)
        {
            Progress.ProgressTracker.Instance.InitializeProgress();
            // Cleared so later loads of the same scene, such as a timeloop reset, do not
            // initialize progress again.
            startNew = false;
        }
    }

    private void OnDestroy()
    {
        GameEvents.Instance.OnSceneLoaded -= Loading;
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    //Saves to disc
    public void Save()
    {
        // No game started or continued yet: the file on disk stays as it was.
        if (Progress.ProgressTracker.Instance.Knowledges.Count == 0) { return; }
        #region Progress
        ProgressSerializable progress = ProgressSerializable.Export();
        saveData = new SaveData(progress);
        SaveData();
        #endregion
    }

    //Reads save file from disc
    private void LoadData()
    {
        if (File.Exists(PATH))
        {
            try
            {
                // Read the entire file and save its contents.
                string fileContents;
                using (FileStream stream = File.Open(PATH, FileMode.Open))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        fileContents = reader.ReadToEnd();
                    }
                }

                saveData = JsonUtility.FromJson<SaveData>(fileContents);
            }
            catch
            {
                Debug.LogError("Save file: " + PATH + " seems to be broken");
            }
        }
    }

    //Saves save game file to disc
    private void SaveData()
    {
        try
        {
            var fileContents = JsonUtility.ToJson(saveData, true);

            // FileMode.Create overwrites an existing file, replacing the previous save whole.
            using (FileStream stream = File.Open(PATH, FileMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.Write(fileContents);
                }
            }

            // Re-parses the written text so the in-memory copy matches what is on disk.
            saveData = JsonUtility.FromJson<SaveData>(fileContents);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Save file: " + PATH + " could not be written: " + e.Message);
        }
    }

    public void ApplySaveData()
    {
        Debug.Log("Is saveData Null: " + saveData?.ToString());
        if (saveData == null) { return; }

        ProgressSerializable.Import(saveData.progress);

        // Cleared after importing so later loads of the gameplay scene keep current progress
        // instead of importing the file again.
        useSaveData = false;
    }

    private void SetPosition(EntityPositionSaveData positionSaveData)
    {
        Debug.Log("Setting position for: " + positionSaveData.name);
        // The player is matched by exact name; any other name is looked up as a direct child of
        // npcs.
        if (positionSaveData.name.Equals("Player"))
        {
            player.transform.position = (Vector3)positionSaveData.position;
            player.transform.rotation = (Quaternion)positionSaveData.rotation;
        }
        else
        {
            Transform npc = npcs.transform.Find(positionSaveData.name);
            npc.position = (Vector3)positionSaveData.position;
            npc.rotation = (Quaternion)positionSaveData.rotation;
        }
    }

    public bool HasSave()
    {
        return saveData != null;
    }

    public void UseSave(bool useSave)
    {
        useSaveData = useSave;
    }

    public bool IsNewGame()
    {
        // Always the opposite of HasSave.
        return saveData == null;
    }

    public void StartNewGame(bool startNew)
    {
        this.startNew = startNew;
    }
}
