// Stand-in for the third-party outline effect: plain, it only holds its colour, width and whether it is on.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public Color OutlineColor { get; set; } = Color.white;
    public float OutlineWidth { get; set; } = 2f;
}
