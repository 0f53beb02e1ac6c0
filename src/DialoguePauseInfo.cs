/*
 * Per-character delays, in seconds, used by DialogueNotificationGUI when typing notifications.
 */
using System;

[Serializable]

public class DialoguePauseInfo
{
    public float dotPause;
    public float commaPause;
    public float spacePause;
    public float normalPause;

}
