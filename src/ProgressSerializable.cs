using UnityEngine;

/// <summary>
/// Contains all necessary data to save & load game progress.
/// It is Serializable and therefore may be transfered to json.
/// </summary>
[System.Serializable]
public class ProgressSerializable
{
    public SerializableDictionary<string, bool> Knowledge;

    /// <summary>
    /// Wraps the tracker's knowledge dictionary as it is, without a copy made here.
    /// </summary>
    public static ProgressSerializable Export()
    {
        return new ProgressSerializable()
        {
            Knowledge = Progress.ProgressTracker.Instance.Knowledges
        };
    }

    public static void Import(ProgressSerializable progress)
    {
        // Only knowledge is restored; the second argument is always passed as null.
        Progress.ProgressTracker.Instance.Import(progress.Knowledge, null);
    }
}
