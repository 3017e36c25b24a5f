using UnityEngine;

/// <summary>
/// Plays effect sounds by channel and pauses the background music while an ad runs. There is no
/// audio device: a sound played is logged and remembered.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    private bool bgmPaused_;

    public bool IsBGMPaused { get { return bgmPaused_; } }
    public EnumClass.EffectSound LastSound { get; private set; }
    public EnumClass.SoundChannel LastChannel { get; private set; }

    public void PauseBGM()
    {
        bgmPaused_ = true;
    }

    public void ResumeBGM()
    {
        bgmPaused_ = false;
    }

    public void PlaySound(EnumClass.EffectSound sound, float volume, EnumClass.SoundChannel channel)
    {
        LastSound = sound;
        LastChannel = channel;
        Debug.Log("SoundManager => " + sound + " on " + channel);
    }
}
