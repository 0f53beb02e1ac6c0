/*
 * Shows text raised through GameEvents.OnDialogueNotification. It types the text one character at
 * a time, with a delay per character taken from DialoguePauseInfo, and hides the panel 3 seconds
 * after the last character. ReproduceText and PauseBetweenChars call each other in turn, one
 * character per round, and index and actualText hold the progress. A new notification resets
 * everything through DisableNotification and starts over, replacing any notification still in
 * progress.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class DialogueNotificationGUI : MonoBehaviour
{
    private TextMeshProUGUI textUI;
    private string actualText = "";
    [SerializeField] private GameObject notificationUI;
    private int index = 0;

    public DialoguePauseInfo pauseinfo;
    private string notification;
    private bool isEnabled;
    private Coroutine timeoutCoroutine;
    private Coroutine pauseRoutine;

    private void Start()
    {
        GameEvents.Instance.OnDialogueNotification += OnNotification;
        textUI = notificationUI.GetComponentInChildren<TextMeshProUGUI>();
        notificationUI.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        GameEvents.Instance.OnDialogueNotification -= OnNotification;
    }

    private void OnNotification(string notificationText)
    {
        // Clears the old text, index and timeout first. ReproduceText stops the old pause
        // coroutine.
        DisableNotification();
        notificationUI.gameObject.SetActive(true);
        isEnabled = true;
        notification = notificationText;
        ReproduceText();
    }
    private void DisableNotification()
    {
        if (timeoutCoroutine != null)
        {
            StopCoroutine(timeoutCoroutine);
            timeoutCoroutine = null;
        }
        notificationUI.gameObject.SetActive(false);
        textUI.text = "";
        index = 0;
        actualText = "";
        isEnabled = false;
    }

    private void ReproduceText()
    {
        // Stopping the pending pause makes a new notification's chain replace the old one instead
        // of running alongside it.
        if(pauseRoutine != null) StopCoroutine(pauseRoutine);

        if (index < notification.Length)
        {
            var letter = notification[index];
            textUI.text = Write(letter);
            index++;

            pauseRoutine = StartCoroutine(PauseBetweenChars(letter));
        }

        else
        {
            // After the last character, a 3-second timer hides the panel unless a newer
            // notification arrives first.
            timeoutCoroutine = StartCoroutine(PauseForDisable());
        }
         
    }
    
    private string Write(char letter)
    {
        actualText += letter;

        return actualText; 
    }

    private IEnumerator PauseForDisable()
    {
        yield return new WaitForSeconds(3);
        DisableNotification();
    }
    
    private IEnumerator PauseBetweenChars(char letter)
    {
        // The delay depends on the character just written. For "a, b", the comma gets commaPause
        // and the space after it gets spacePause.
        switch (letter)
        {
            case ',':
                yield return new WaitForSeconds(pauseinfo.commaPause);
                ReproduceText();
                break;

            case ' ':
                yield return new WaitForSeconds(pauseinfo.spacePause);
                ReproduceText();
                break;

            case '.':
                yield return new WaitForSeconds(pauseinfo.dotPause);
                ReproduceText();
                break;

            default:
                yield return new WaitForSeconds(pauseinfo.normalPause);
                ReproduceText();
                break;
        }
    }
}
