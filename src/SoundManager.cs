using UnityEngine;

/// <summary>
/// Plays the background music and each effect sound on its channel's source, and pauses the music
/// while an ad runs.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    static readonly string SOUND_PATH = "Sound/";

    [SerializeField]
    private AudioSource bgmSource_;
    // One source a SoundChannel, in its order.
    [SerializeField]
    private AudioSource[] channelSources_;

    public void PauseBGM()
    {
        bgmSource_.Pause();
    }

    public void ResumeBGM()
    {
        bgmSource_.UnPause();
    }

    public void PlaySound(EnumClass.EffectSound sound, float volume, EnumClass.SoundChannel channel)
    {
        AudioSource source = channelSources_[(int)channel];
        source.clip = Resources.Load<AudioClip>(SOUND_PATH + sound);
        source.volume = volume;
        source.Play();
    }
}
