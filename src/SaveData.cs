using Newtonsoft.Json.Converters;
using UnityEngine;

/// <summary>
/// A wrapper for all save data.
/// This is the class which will be saved and loaded!
/// </summary>
[System.Serializable]
public class SaveData
{
    /// <summary>
    /// The single root object of a save; all saved progress hangs off this field.
    /// </summary>
    public ProgressSerializable progress;

    public SaveData(ProgressSerializable progress)
    {
        this.progress = progress;
    }
}
