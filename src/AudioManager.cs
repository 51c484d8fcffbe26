/*
 * Plays background music on one audio source and short effects on another, checking the global
 * music and sound settings before each fixed clip plays. Start begins the background track as soon
 * as the component starts.
 */
using UnityEngine;

public class AudioManager : MonoSingleton_OnlyGM<AudioManager>
{
    public AudioSource MusicPlayer;
    public AudioSource SoundPlayer;

    public AudioClip BgmClip;
    public AudioClip DieClip;
    public AudioClip EatClip;
    public AudioClip btnClick;

    public void Start()
    {
        PlayBgm();
    }

    /// <summary>
    /// Loads the clip by resource path only when the music source is idle, so a track that is
    /// already playing is never replaced. Unlike PlayBgm, it does not check the music setting.
    /// </summary>
    public void PlayMusic(string name)
    {
        if (!MusicPlayer.isPlaying)
        {
            AudioClip clip = Resources.Load<AudioClip>(name);
            MusicPlayer.clip = clip;
            MusicPlayer.Play();
        }
    }
    public void PlayBgm()
    {
        if (!Singleton<GlobaldataManager>.Instance.isPlayBGM)
        {
            return;
        }

        if (!MusicPlayer.isPlaying)
        {
            MusicPlayer.clip = BgmClip;
            MusicPlayer.Play();
        }
    }
    public void PlayDie()
    {
        if (!Singleton<GlobaldataManager>.Instance.isPlaySound)
        {
            return;
        }
        SoundPlayer.PlayOneShot(DieClip);
    }
    public void PlayEat()
    {
        if (!Singleton<GlobaldataManager>.Instance.isPlaySound)
        {
            return;
        }
        SoundPlayer.PlayOneShot(EatClip);
    }
    public void PlayBtnClick()
    {
        if (!Singleton<GlobaldataManager>.Instance.isPlaySound)
        {
            return;
        }
        SoundPlayer.PlayOneShot(btnClick);
    }

    /// <summary>
    /// Ignores the sound setting and loads the clip from Resources on every call. The clip is also
    /// assigned to the source, though PlayOneShot plays it directly.
    /// </summary>
    public void PlaySound(string name)
    {
        AudioClip clip = Resources.Load<AudioClip>(name);
        SoundPlayer.clip = clip;
        SoundPlayer.PlayOneShot(clip);
    }
}
