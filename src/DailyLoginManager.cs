/*
 * Runs the daily login prize panel. Start loads the saved data through GlobaldataManager.Init and
 * then has _Init mark each prize slot as claimed, claimable or locked from loginDay and
 * lastLoginDay. Show pops the frame and moves the highlight effect onto the first claimable slot.
 * ShowGetCoinTips keeps the prize amount until the confirm button, which records today's claim,
 * adds the coins and hands control back to the main panel. Slot states are set only once, in
 * Start.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyLoginManager : UIModule
{
    public Transform frame;
    public Sprite top_1;
    public Sprite top_2;
    public Sprite top_3;
    public Sprite bottom_1;
    public Sprite bottom_2;
    public Sprite bottom_3;
    public Sprite middle_1;
    public Sprite middle_2;
    public Sprite middle_3;

    public GameObject effect;

    public GameObject getCoinTips;
    public Button tipsConfirmBtn;
    public string textColor = "E6D5C8FF";

    public List<LoginPrizeItem> lpiList;
    private int _curPrizeNum;

    public override void Awake()
    {
        base.Awake();

        tipsConfirmBtn.onClick.AddListener(OnTipsConfirmBtnClick);
    }

    void Start()
    {
        getCoinTips.SetActive(false);

        // Init must come before _Init, which reads loginDay and lastLoginDay.
        Singleton<GlobaldataManager>.Instance.Init();
        _Init();
    }

    public override void Show()
    {
        base.Show();
        // The frame grows to 1.05 and then settles back to 1; slots are highlighted only after
        // both tweens end.
        frame.DOScale(UnityEngine.Vector3.one *1.05f, 0.1f).onComplete = () =>
        {
            frame.DOScale(UnityEngine.Vector3.one, 0.1f).onComplete = () =>
            {
                for(int i=0 ;i<lpiList.Count; i++)
                {
                    if (lpiList[i].state == LoginPrizeState.canGet)
                    {
                        // Slots 2 and 6 return before the effect is moved, so they get no pulse
                        // and no highlight, and the loop stops there.
                        switch (i)
                        {
                            case 2:
                            case 6:
                                return;
                            default: 
                                var trans = lpiList[i].transform;
                                if (trans.Find("Prize") == null)
                                {
                                    return;
                                }
                                trans.Find("Prize").DOScale(Vector3.one * 1.2f,0.1f).onComplete = () =>
                                {
                                    trans.Find("Prize").DOScale(Vector3.one,0.15f);
                                };
                                break;
                        }
                        // Only the first claimable slot receives the effect, because of the break
                        // that follows.
                        effect.transform.SetParent(lpiList[i].transform);
                        effect.transform.localPosition = Vector3.zero;
                        effect.SetActive(true);
                        break;
                    }
                }
            };
        };
        
    }

    public override void Hide()
    { 
        frame.DOScale(Vector3.zero, 0.1f).onComplete = () =>
        {
            // The frame snaps back to full size before the panel hides, so the next Show starts
            // from scale 1 and not 0.
            frame.DOScale(Vector3.one, 0f).onComplete = () =>
            {
                effect.SetActive(false);
                base.Hide();
            };
        };
    }

    public void ShowGetCoinTips(int coinNum)
    {
        // The amount is kept so the confirm button can award it later.
        _curPrizeNum = coinNum;
        var coinText = getCoinTips.transform.Find("coinText").GetComponent<Text>();
        coinText.text = ExchangeNumber.GetCoinNum(coinNum.ToString());
        getCoinTips.SetActive(true);
    }

    public void OnTipsConfirmBtnClick()
    {
        Singleton<GlobaldataManager>.Instance.todayHasGotPrize = true;
        Singleton<GlobaldataManager>.Instance.loginDay ++;
        // ToShortDateString depends on the current culture; _Init compares against this same
        // string to detect a claim made today.
        Singleton<GlobaldataManager>.Instance.lastLoginDay = DateTime.Now.ToShortDateString();
        
        Singleton<GlobaldataManager>.Instance.AddCoin(_curPrizeNum);
        
        getCoinTips.SetActive(false);
        base.Hide();
        MyGameManager.Instance.mainMgr.Show();
        MyGameManager.Instance.mainMgr.SetCoinTxt();
        
        if (Singleton<GlobaldataManager>.Instance.isPlaySound)
            SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click);
    }

    private void _Init()
    {

        int len;
        // If today has not been claimed yet, loginDay slots are already claimed. After a claim
        // today, loginDay has already been incremented, so 1 is taken off.
        if (Singleton<GlobaldataManager>.Instance.lastLoginDay != DateTime.Now.ToShortDateString())
        {
            len = Singleton<GlobaldataManager>.Instance.loginDay;
        }
        else
        {
            len = Singleton<GlobaldataManager>.Instance.loginDay - 1;
        }

        // The count is capped at 7, so with seven slots a week-long streak shows every slot
        // claimed and none claimable.
        if (len >= 7)
        {
            len = 7;
        }
        
        // Example: with loginDay 3 and an earlier lastLoginDay, slots 0 to 2 are claimed, slot 3
        // is claimable and the rest are locked. After today's claim, loginDay is 4 and len is 3,
        // so slot 3 shows as claimed instead.
        for (int i = 0; i < lpiList.Count; i++)
        {
            if (i < len)
            {
                lpiList[i].SetHasGot();
            }
            else if (i == len)
            {
                if (Singleton<GlobaldataManager>.Instance.lastLoginDay != DateTime.Now.ToShortDateString())
                {
                    lpiList[i].SetCanClick();
                }
                else
                {
                    lpiList[i].SetHasGot();
                }
            }
            else
            {
                lpiList[i].SetWillBeClick();
            }
        }
    }
}
