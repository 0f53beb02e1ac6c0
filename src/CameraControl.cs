/*
 * Keeps the camera trailing cameraPlayerView from cameraOffset units back along its own forward
 * axis, smoothed with SmoothDamp in FixedUpdate. It also eases the main camera's orthographic size
 * toward offset. ZoomBoxProperties replaces that zoom target through OnChangedZoomEvent, which
 * Start subscribes to and OnDestroy releases.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    [SerializeField]
    public Transform cameraPlayerView;

    [Tooltip("change this value to get desired zoom")][SerializeField] public float offset = 4f;
    float lerpedOffset = 4f;
    [Tooltip("change this value to get desired smoothness")]
    public float smoothTime = .3f;
    float cameraOffset = 100;
    private Vector3 velocity = Vector3.zero;
    // Start is called before the first frame update
    void Start()
    {
        ZoomBoxProperties.OnChangedZoomEvent += ChangeZoom;
        ZoomBoxProperties.SetNoZoomBoxZoom(offset);
    }

    private void OnDestroy()
    {
        ZoomBoxProperties.OnChangedZoomEvent -= ChangeZoom;
    }

    private void ChangeZoom(float newZoom)
    {
        offset = newZoom;
    }

    void FixedUpdate()
    {
        transform.position = Vector3.SmoothDamp(transform.position, cameraPlayerView.position - transform.forward * cameraOffset, ref velocity, smoothTime);
        // smoothTime is used here as a fixed fraction per physics step: with 0.3, easing from 4
        // toward 8 gives 5.2, then 6.04.
        lerpedOffset = Mathf.Lerp(lerpedOffset, offset, smoothTime);
        Camera.main.orthographicSize = lerpedOffset;
    }


}
