/*
 * Shows the tutorial's text tips one at a time, floating above the player. Also shows a pulsing
 * button that ends the tutorial and loads the main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class FirstGameUI : MonoSingleton_OnlyGM<FirstGameUI>
{
    public Image TargetGuidPoint;
    public Button continueButton;
    public Transform[] GuidTextTips;
    public Transform PlayerTrans;

    public void Awake()
    {
        // An index of -1 matches no tip, so all tips start hidden.
        ShowCurTips(-1);
    }
    void Start()
    {
        ShowEndButton(false);
        // Pulses the button between normal size and 1.2 times every 0.3 seconds, forever.
        continueButton.transform.DOScale(Vector3.one * 1.2f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        Vector3 t = Camera.main.WorldToScreenPoint(PlayerTrans.position);
        t.x *= MonoSingleton_OnlyGM<Global>.instance.ScreenScalex;
        t.y *= MonoSingleton_OnlyGM<Global>.instance.ScreenScaley;
        // Tips sit 150 scaled units above the player's screen position. Start places them there
        // directly, and FollowPlayer then eases them toward it each frame.
        t.y += 150;
        for (int i = 0; i < GuidTextTips.Length; i++)
        {
            GuidTextTips[i].localPosition = t;
        }
    }
    public void LateUpdate()
    {
        FollowPlayer();
    }
    public void FollowPlayer()
    {
        Vector3 t = Camera.main.WorldToScreenPoint(PlayerTrans.position);
        t.x *= MonoSingleton_OnlyGM<Global>.instance.ScreenScalex;
        t.y *= MonoSingleton_OnlyGM<Global>.instance.ScreenScaley;
        t.y += 150;
        for (int i = 0; i < GuidTextTips.Length; i++)
        {
            GuidTextTips[i].localPosition = Vector3.Lerp(GuidTextTips[i].localPosition, t, Time.deltaTime * 15);
        }
    }
    public void ShowEndButton(bool isShow)
    {
        continueButton.gameObject.SetActive(isShow);
    }
    public void ShowCurTips(int index)
    {
        for (int i = 0; i < GuidTextTips.Length; i++)
        {
            GuidTextTips[i].gameObject.SetActive(i == index);
        }
    }
    public void EndStudy()
    {
        Singleton<GlobaldataManager>.Instance.isNewPlayer = false;
        SceneManager.LoadScene("Main");
    }

    public Transform GetTartGuidPoint()
    {
        return TargetGuidPoint.transform;
    }
}
