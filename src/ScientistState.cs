/*
 * Once the progress state ScientistWorks is true, records the timeloop's current time. When 60
 * units have passed since then, it sets ScientistFinished to true. Two flags make each step happen
 * only once.
 */
using Progress;
using UnityEngine;

public class ScientistState : MonoBehaviour
{
    float startTime;
    bool startTimeIsSet;
    bool setScientistIsFinished;
    void Update()
    {
        if (ProgressTracker.Instance.GetState("ScientistWorks") && !startTimeIsSet)
        {
            startTime = TimeloopManager.GetInstance().currentTimeProperty;
            startTimeIsSet = true;
        }

        // A start at 120 sets ScientistFinished on the first frame where the current time is 180
        // or more.
        if (startTimeIsSet && !setScientistIsFinished && TimeloopManager.GetInstance().currentTimeProperty >= startTime + 60)
        {
            ProgressTracker.Instance.SetState("ScientistFinished", true);
            setScientistIsFinished = true;
        }
    }
}
