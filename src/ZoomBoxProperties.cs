using System;
using UnityEngine;

/// <summary>
/// A trigger box with its own camera zoom: the player entering raises it, leaving raises the zoom
/// for no box.
/// </summary>
public class ZoomBoxProperties : MonoBehaviour
{
    private const string PLAYER_TAG = "Player";

    public static event Action<float> OnChangedZoomEvent;
    private static float noZoomBoxZoom;

    [SerializeField] private float zoom = 6f;

    public static void SetNoZoomBoxZoom(float zoom)
    {
        noZoomBoxZoom = zoom;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(PLAYER_TAG))
        {
            OnChangedZoomEvent?.Invoke(zoom);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(PLAYER_TAG))
        {
            OnChangedZoomEvent?.Invoke(noZoomBoxZoom);
        }
    }
}
