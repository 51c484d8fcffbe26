/*
 * Base for UI panels whose close button hides the panel, restores the main screen, player and coin
 * text, then clicks if sound is on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIModule : MonoBehaviour
{
    public Button closeBtn;

    public virtual void Awake()
    {
        // Overrides of Awake must call base.Awake, or the close button gets no listener.
        closeBtn.onClick.AddListener(_OnCloseBtnClick);
    }

    void _OnCloseBtnClick()
    {
        Hide();
        if (Singleton<GlobaldataManager>.Instance.isPlaySound)
        {
            SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click);
        }
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        MonoSingleton_OnlyGM<MyGameManager>.Instance.mainMgr.Show();
        MonoSingleton_OnlyGM<MyGameManager>.Instance.mainMgr.ShowPlayer(true);
        MonoSingleton_OnlyGM<MyGameManager>.Instance.mainMgr.SetCoinTxt();
        
        gameObject.SetActive(false);
    }
}
