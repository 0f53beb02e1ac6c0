/*
 * Plays the end-of-loop sequence when the timeloop explosion event fires. The camera's follow
 * target is detached from the player and slid to this object while the camera offset grows by
 * zoom. After that, a child effect is shown, scaled up by size, scaled back down, and the timeloop
 * reset is triggered. The coroutines overlap and are timed only by the shared durations.
 */
using UnityEngine;

public class Boomer : MonoBehaviour
{
    [Tooltip("This value defines how long it takes for the camera to pan from the player to the explosion location")]
    [SerializeField]
    private float cameraSequenceDuration = 5f;
    /// <summary>
    /// Added to cameraSequenceDuration to time the explosion: 5 + (-2) starts it 3 seconds in,
    /// before the camera arrives.
    /// </summary>
    [Tooltip("This value defines how long after the explosion should start, after the final camera position is reached. 0 means it starts right when the position is reached")]
    [Range(-5f, 5f)]
    [SerializeField]
    private float explosionCameraDelay;
    [Tooltip("This value defines how long the explosion lasts")]
    [SerializeField]
    private float explosionDuration = 5f;
    [Tooltip("This value defines how far out the camera should zoom")]
    [Range(0f, 100f)]
    [SerializeField]
    private float zoom;
    [SerializeField]
    private float size = 50;

    [SerializeField]
    private GameObject playerCameraControl;
    private GameObject mainCamera;
    private CameraControl cameraControls;
    [SerializeField]
    private Transform currentLocation;

    private GameObject explosionEffect;

    private void Awake()
    {
        // Find searches direct children by name only.
        explosionEffect = transform.Find("TimeResetVFX").gameObject;
        cameraControls = playerCameraControl.GetComponent<CameraControl>();
    }

    private void Start()
    {
        GameEvents.Instance.OnTriggerTimeloopExplosion += Boom;
    }

    private void OnDestroy()
    {
        GameEvents.Instance.OnTriggerTimeloopExplosion -= Boom;
    }

    private void Boom()
    {
        Debug.Log("Booming");
        StartCoroutine(StartSequence());
    }

    private System.Collections.IEnumerator StartSequence()
    {
        // Copy the view position before swapping the camera's target, so the camera does not jump
        // when it stops tracking the player.
        currentLocation.position = cameraControls.cameraPlayerView.position;
        cameraControls.cameraPlayerView = currentLocation;

        StartCoroutine(MoveCamera());

        yield return new WaitForSeconds(cameraSequenceDuration + explosionCameraDelay);
        StartCoroutine(ChangeSize(size));
    }

    private System.Collections.IEnumerator MoveCamera()
    {
        Vector3 startPos = currentLocation.position;
        float startOffset = cameraControls.offset;

        float timer = 0;
        while (timer < cameraSequenceDuration)
        {
            timer += Time.deltaTime;

            // Lerp clamps t to 0..1, so the last frame's overshoot of timer still lands exactly on
            // the end values.
            currentLocation.position = Vector3.Lerp(startPos, transform.position, timer / cameraSequenceDuration);
            cameraControls.offset = Mathf.Lerp(startOffset, startOffset + zoom, timer / cameraSequenceDuration);

            yield return null;
        }
    }

    private System.Collections.IEnumerator ChangeSize(float amount)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/World/endexplosion");
        explosionEffect.SetActive(true);
        // With size 50 and a scale of 1 the target is 50; the shrink divides whatever scale is
        // reached after the wait, about 50, returning the effect to about 1.
        StartCoroutine(ScaleTo(new Vector3(explosionEffect.transform.localScale.x * amount, explosionEffect.transform.localScale.y * amount, explosionEffect.transform.localScale.z * amount)));
        Debug.Log("Growing");
        yield return new WaitForSeconds(explosionDuration);
        StartCoroutine(ScaleTo(new Vector3(explosionEffect.transform.localScale.x / amount, explosionEffect.transform.localScale.y / amount, explosionEffect.transform.localScale.z / amount)));
        Debug.Log("Shrinking");
        yield return new WaitForSeconds(explosionDuration);

        // Fires about 2 × explosionDuration after the effect appears.
        GameEvents.Instance.TriggerTimeloop();
    }

    private System.Collections.IEnumerator ScaleTo(Vector3 scale)
    {
        Vector3 startScale = explosionEffect.transform.localScale;

        float timer = 0;
        while (timer < explosionDuration)
        {
            timer += Time.deltaTime;

            explosionEffect.transform.localScale = Vector3.Lerp(startScale, scale, timer / explosionDuration);

            yield return null;
        }
    }
}
