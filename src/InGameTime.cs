/*
 * Shows the timeloop clock as an in-game time of day on two text labels, one for normal running
 * and one for fast forward. Each frame it reads TimeloopManager's elapsed seconds into a static
 * field and rewrites both labels. The fast-forward event cross-fades which label is visible.
 */
using TMPro;
using UnityEngine;

public class InGameTime : MonoBehaviour
{
    [SerializeField]
    private int startHourInGameTime = 11;
    [SerializeField]
    private float inGameHoursTimeLoopLength = 13f;

    private TextMeshProUGUI timeLoopRunningText;
    private TextMeshProUGUI timeLoopForwardText;
    [SerializeField]
    private GameObject timeloopRunning;
    [SerializeField]
    private GameObject timeloopForward;

    /// <summary>
    /// Static, so every instance shares it and it keeps its value across scene reloads until Update
    /// overwrites it.
    /// </summary>
    private static float currentTimeloopTimeInSeconds = 0;

    private TimeloopManager timeloopManager;


    private void Awake() { }

    private void Start()
    {
        Debug.Log("INGAMETIME OBJECT" + this.isActiveAndEnabled);
        timeloopManager = TimeloopManager.GetInstance();

        timeloopForward.GetComponent<CanvasGroup>().alpha = 0;
        timeloopRunning.GetComponent<CanvasGroup>().alpha = 1;

        timeLoopRunningText = timeloopRunning.GetComponentInChildren<TextMeshProUGUI>();
        timeLoopForwardText = timeloopForward.GetComponentInChildren<TextMeshProUGUI>();
        // Both texts are fetched first because the formatter writes to both; this shows the start
        // hour, e.g. "11:00".
        CreateInGameTimeFormat(0, 0);

        GameEvents.Instance.OnFastForwardTimeloop += HandleFastForwardTrigger;
    }

    private void OnDestroy()
    {
        GameEvents.Instance.OnFastForwardTimeloop -= HandleFastForwardTrigger;
    }

    private void Update()
    {
        currentTimeloopTimeInSeconds = timeloopManager.currentTimeProperty;
        UpdateGameTime();
    }

    private void CreateInGameTimeFormat(int gameHours, int gameMinutes)
    {
        // Hours are not wrapped, so 11 + 13 prints "24".
        int hourText = startHourInGameTime + gameHours;

        // Format text with leading 0 if needed
        string formattedHours = string.Format("{0:00}", hourText);
        string formattedMinutes = string.Format("{0:00}", gameMinutes);

        // Combine formatted hours and minutes
        string inGameTimeFormat = formattedHours + ":" + formattedMinutes;

        timeLoopRunningText.text = inGameTimeFormat;
        timeLoopForwardText.text = inGameTimeFormat;
    }

    private void HandleFastForwardTrigger()
    {
        float elapsedTime = 0.5f;

        // Reads gameState as it stands when this handler runs on the same event as
        // TimeloopManager.FastForward, so the label shown depends on which subscriber ran first.
        if (timeloopManager.gameState == TimeloopManager.TimeloopState.FastForward)
        {
            LeanTween.alphaCanvas(timeloopForward.GetComponent<CanvasGroup>(), 1f, elapsedTime);
            LeanTween.alphaCanvas(timeloopRunning.GetComponent<CanvasGroup>(), 0f, elapsedTime);
        }
        else
        {
            LeanTween.alphaCanvas(timeloopForward.GetComponent<CanvasGroup>(), 0f, elapsedTime);
            LeanTween.alphaCanvas(timeloopRunning.GetComponent<CanvasGroup>(), 1f, elapsedTime);
        }
    }

    private void UpdateGameTime()
    {
        // One second of loop time counts as one in-game minute: 75.4 seconds gives 1 hour 15
        // minutes, shown as "12:15" with the default start hour.
        int hours = (int)Mathf.Floor(currentTimeloopTimeInSeconds / 60);
        int minutes = (int)(currentTimeloopTimeInSeconds % 60);
        CreateInGameTimeFormat(hours, minutes);
    }
}
