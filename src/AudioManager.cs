using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Plays one music event at a time: the main menu's or the credits'.
/// </summary>
public class AudioManager : MonoBehaviour
{
    [SerializeField] private string mainMenuMusic = "event:/Music/mainmenu_music";
    [SerializeField] private string creditsMusic = "event:/Music/credits_music";

    private static AudioManager instance;
    private EventInstance music;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        PrepareMainMenuMusic();
    }

    public static AudioManager GetInstance()
    {
        return instance;
    }

    public void PlayCreditsMusic()
    {
        PlayMusic(creditsMusic);
    }

    public void PrepareMainMenuMusic()
    {
        PlayMusic(mainMenuMusic);
    }

    private void PlayMusic(string eventPath)
    {
        // Stopping an instance that was never created only returns an invalid handle.
        music.stop(STOP_MODE.ALLOWFADEOUT);
        music.release();
        music = RuntimeManager.CreateInstance(eventPath);
        music.start();
    }
}
