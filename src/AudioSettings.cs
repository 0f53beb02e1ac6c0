/*
 * Holds three volume levels and forwards each change to its FMOD bus. Awake stores the instance
 * and looks up the buses by path, so GetInstance and the Change methods work only after it has
 * run. Each Change method saves the value its getter reports, then sets the bus.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Keeps the three volume levels, each driving its FMOD bus.
/// </summary>
public class AudioSettings : MonoBehaviour
{
    /// <summary>
    /// Range limits only the Inspector slider; the Change methods store and forward any float
    /// unchanged.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float musicVolume = 0.5f;
    [SerializeField, Range(0f, 1f)] private float sfxVolume = 0.5f;
    [SerializeField, Range(0f, 1f)] private float announcementsVolume = 0.5f;

    private static AudioSettings instance;
    private Bus musicBus;
    private Bus sfxBus;
    private Bus announcementsBus;

    public float MusicVolume => musicVolume;
    public float SFXVolume => sfxVolume;
    public float AnnouncementsVolume => announcementsVolume;

    private void Awake()
    {
        instance = this;
        musicBus = RuntimeManager.GetBus("bus:/Music");
        sfxBus = RuntimeManager.GetBus("bus:/SFX");
        announcementsBus = RuntimeManager.GetBus("bus:/Announcements");
    }

    public static AudioSettings GetInstance()
    {
        return instance;
    }

    public void ChangeMusicVolume(float volume)
    {
        musicVolume = volume;
        musicBus.setVolume(volume);
    }

    public void ChangeSoundEffectsVolume(float volume)
    {
        sfxVolume = volume;
        sfxBus.setVolume(volume);
    }

    public void ChangeAnnouncementsVolume(float volume)
    {
        announcementsVolume = volume;
        announcementsBus.setVolume(volume);
    }
}
