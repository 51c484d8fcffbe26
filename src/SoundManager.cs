using UnityEngine;

/// <summary>
/// Menu sounds: one source for the background track, one for short sounds. Clips are loaded by
/// name from Resources/Sound.
/// </summary>
public class SoundManager : MonoSingleton_OnlyGM<SoundManager>
{
    public enum OtherSound
    {
        click
    }

    public enum BGSound
    {
        bgm1
    }

    private AudioSource _bgSource;
    private AudioSource _otherSource;

    void Awake()
    {
        _bgSource = gameObject.AddComponent<AudioSource>();
        _otherSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayOtherSound(OtherSound sound)
    {
        _otherSource.PlayOneShot(Resources.Load<AudioClip>("Sound/" + sound));
    }

    public void PlayBGSound(BGSound sound, bool loop = true)
    {
        _bgSource.clip = Resources.Load<AudioClip>("Sound/" + sound);
        _bgSource.loop = loop;
        _bgSource.Play();
    }

    /// <summary>
    /// Stops the background track.
    /// </summary>
    public void ResetBGSound()
    {
        _bgSource.Stop();
        _bgSource.clip = null;
    }
}
