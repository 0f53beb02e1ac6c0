/*
 * Serializable snapshot of a transform's world position and rotation, copied when it is
 * constructed, together with a caller-given name.
 */
using UnityEngine;

[System.Serializable]
public class EntityPositionSaveData
{
    public Vector3 position;//current entiy position
    public Quaternion rotation;//current entity rotation
    public string name;

    public EntityPositionSaveData(Transform transform, string name)
    {
        this.position = transform.position;
        this.rotation = transform.rotation;
        this.name = name;
    }

}
