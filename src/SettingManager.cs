/*
 * Runs a settings panel with three on/off switches for vibration, music and sound, whose state
 * lives in flags on GlobaldataManager. Start wires the click handlers, then _Init makes each
 * switch's sprite and knob match the current flags without animating. On a click, the handler
 * disables the button and calls the matching _Set method. That method writes the flag at once,
 * slides the knob over 0.1 s, and swaps the sprite and re-enables the button when the slide ends.
 * The music switch also starts or resets the background track.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingManager : UIModule
{
    /// <summary>
    /// Each of the three buttons needs a child named "point", the knob that sits at local x 40 when
    /// on and -40 when off.
    /// </summary>
    public Button shakeBtn;
    public Button musicBtn;
    public Button volumeBtn;

    /// <summary>
    /// btnClose and btnOpen are the off and on backgrounds that get swapped onto each button's
    /// Image.
    /// </summary>
    public Sprite btnClose;
    public Sprite btnOpen;

    private void Start()
    {
        shakeBtn.onClick.AddListener(_OnShakeBtnClick);
        musicBtn.onClick.AddListener(_OnMusicBtnClick);
        volumeBtn.onClick.AddListener(_OnVolumeBtnClick);

        // Start runs once per component, so this sync reads the flags only when the panel first
        // becomes active; later changes made elsewhere are not re-read here.
        _Init();
    }

    void _Init()
    {
        if (Singleton<GlobaldataManager>.Instance.isVibrate)
        {
            shakeBtn.GetComponent<Image>().sprite = btnOpen;
            // Duration 0 places the knob without the visible slide that the 0.1 s click tweens
            // show.
            shakeBtn.transform.Find("point").DOLocalMoveX(40, 0);
            Singleton<GlobaldataManager>.Instance.isVibrate = true;
        }
        else
        {
            shakeBtn.GetComponent<Image>().sprite = btnClose;
            shakeBtn.transform.Find("point").DOLocalMoveX(-40, 0);
            Singleton<GlobaldataManager>.Instance.isVibrate = false;
        }

        if (Singleton<GlobaldataManager>.Instance.isPlayBGM)
        {
            musicBtn.GetComponent<Image>().sprite = btnOpen;
            musicBtn.transform.Find("point").DOLocalMoveX(40, 0);
            Singleton<GlobaldataManager>.Instance.isPlayBGM = true;
        }
        else
        {
            musicBtn.GetComponent<Image>().sprite = btnClose;
            musicBtn.transform.Find("point").DOLocalMoveX(-40, 0);
            Singleton<GlobaldataManager>.Instance.isPlayBGM = false;
        }

        if (Singleton<GlobaldataManager>.Instance.isPlaySound)
        {
            volumeBtn.GetComponent<Image>().sprite = btnOpen;
            volumeBtn.transform.Find("point").DOLocalMoveX(40, 0);
            Singleton<GlobaldataManager>.Instance.isPlaySound = true;
        }
        else
        {
            volumeBtn.GetComponent<Image>().sprite = btnClose;
            volumeBtn.transform.Find("point").DOLocalMoveX(-40, 0);
            Singleton<GlobaldataManager>.Instance.isPlaySound = false;
        }
    }

    void _SetShake(bool b)
    {
        // The flag changes immediately, but the sprite swap and re-enabling wait for the tween's
        // completion callback.
        if(b)
        {
            shakeBtn.transform.Find("point").DOLocalMoveX(40, 0.1f).onComplete += () =>
            {
                shakeBtn.enabled = true;
                shakeBtn.GetComponent<Image>().sprite = btnOpen;
            };
            Singleton<GlobaldataManager>.Instance.isVibrate = true;
        }
        else
        {
            shakeBtn.transform.Find("point").DOLocalMoveX(-40, 0.1f).onComplete += () =>
            {
                shakeBtn.enabled = true;
                shakeBtn.GetComponent<Image>().sprite = btnClose;
            };
            Singleton<GlobaldataManager>.Instance.isVibrate = false;
        }
    }

    void _OnShakeBtnClick()
    {
        // This checks the sound flag, which this click does not change, so the click sound follows
        // the current sound setting.
        if(Singleton<GlobaldataManager>.Instance.isPlaySound)
        {
            SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click);
        }

        // The button stays disabled until the completion callback in _SetShake re-enables it, so a
        // second click cannot start a competing tween mid-slide.
        shakeBtn.enabled = false;

        if (Singleton<GlobaldataManager>.Instance.isVibrate)
        {
            _SetShake(false);
        }
        else
        {
            // The device vibrates only when vibration is being turned on, giving a sample of the
            // new setting.
            Handheld.Vibrate();
            _SetShake(true);
        }
    }

    void _SetMusic(bool b)
    {
        if (b)
        {
            musicBtn.transform.Find("point").DOLocalMoveX(40, 0.1f).onComplete += () =>
            {
                musicBtn.enabled = true;
                musicBtn.GetComponent<Image>().sprite = btnOpen;
            };
            Singleton<GlobaldataManager>.Instance.isPlayBGM = true;
            // Turning music on starts bgm1 right away, and turning it off calls ResetBGSound, so
            // the flag and the playing track change together.
            SoundManager.Instance.PlayBGSound(SoundManager.BGSound.bgm1, true);
        }
        else
        {
            musicBtn.transform.Find("point").DOLocalMoveX(-40, 0.1f).onComplete += () =>
            {
                musicBtn.enabled = true;
                musicBtn.GetComponent<Image>().sprite = btnClose;
            };
            Singleton<GlobaldataManager>.Instance.isPlayBGM = false;
            SoundManager.Instance.ResetBGSound();
        }
    }

    void _OnMusicBtnClick()
    {
        if (Singleton<GlobaldataManager>.Instance.isPlaySound)
        {
            SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click);
        }

        // As with vibration, the button is re-enabled only when the knob tween in _SetMusic
        // completes.
        musicBtn.enabled = false;
        if (Singleton<GlobaldataManager>.Instance.isPlayBGM)
        {
            _SetMusic(false);
        }
        else
        {
            _SetMusic(true);
        }
    }

    void _SetSound(bool b)
    {
        if (b)
        {
            volumeBtn.transform.Find("point").DOLocalMoveX(40, 0.1f).onComplete += () =>
            {
                volumeBtn.enabled = true;
                volumeBtn.GetComponent<Image>().sprite = btnOpen;
            };
            Singleton<GlobaldataManager>.Instance.isPlaySound = true;
        }
        else
        {
            volumeBtn.transform.Find("point").DOLocalMoveX(-40, 0.1f).onComplete += () =>
            {
                volumeBtn.enabled = true;
                volumeBtn.GetComponent<Image>().sprite = btnClose;
            };
            Singleton<GlobaldataManager>.Instance.isPlaySound = false;
        }
    }

    void _OnVolumeBtnClick()
    {
        // The click sound below is checked after the toggle. It plays only when sound has just
        // been switched on and stays silent when sound has just been switched off.
        volumeBtn.enabled = false;
        if (Singleton<GlobaldataManager>.Instance.isPlaySound)
        {
            _SetSound(false);
        }
        else
        {
            _SetSound(true);
        }

        if (Singleton<GlobaldataManager>.Instance.isPlaySound)
        {
            SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click);
        }
    }
}
