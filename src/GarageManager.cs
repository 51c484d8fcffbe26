/*
 * Runs the garage screen: coin and level labels, a timed speed-up button, the shop car list,
 * choosing the car in use, and floating prize, profit and purchase tips. Most state lives in
 * GlobaldataManager.Instance: the level, the committed car, skin and car level index, and the
 * speed-up clock. Awake caches child components and builds the tip pool. Start then fills the shop
 * items and resumes any running speed-up. OnApplicationFocus stops the countdown when focus is
 * lost and rebuilds it when focus returns. Hide writes buyTimeDic back and saves the user's cars.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Util;

public class GarageManager : UIModule
{
    public GameObject BgModel;
    public GameObject effect;

    public Transform speedUpBtn;
    public Text levelInfoTxt;
    public Text coinTxt;
    public Text getPrizeTxt;
    public Text curProfitTxt;

    public Camera cam;
    public GameObject chooseBtns;

    private Button _selectSkinBtn;
    private Button _exitSelectBtn;

    private Button _speedBtn;
    private Text _speedText;
    private Image _speedFill;

    [SerializeField] private List<Sprite> skinBtnSprs;

    public int cIndex;//当前车型index
    public int sIndex;//当前皮肤index
    public int carLevelIndex;//当前车辆的级别index

    public Dictionary<int, int> buyTimeDic;//汽车倍速期间剩余时间

    public List<ShopItem> siList;//已获得车辆list
    public ShopItem specialCar_1;
    public ShopItem specialCar_2;//2个特殊车item

    public Text buyTips;
    private Text[] profitTextArray;

    private Util.ComponentPool<Text> _tipsPool;

    private int _restTime;//倒计时时间，使用秒做计算

    private Color _selectBtnColor = new Color(45f / 255, 99f / 255, 18f / 255);

    private Color _noMoneyColor = new Color(206f / 255, 38f / 255, 9f / 255);
    private Color _successColor = new Color(21f / 255, 90f / 255, 194f / 255);
    private Color _noSpaceColor = new Color(255f / 255, 173f / 255, 15f / 255);
    /// <summary>
    /// Assigned from a Vector3, so the z value is dropped; each tip in ShowBuyFailTips starts here
    /// and rises to _tipsFlyHight.
    /// </summary>
    private Vector2 _tipsTxtPos = new Vector3(14.09f, 344.5f);
    private float _tipsFlyHight = 467;

    [SerializeField] private RectTransform canvasTrans;

    public override void Awake()
    {
        base.Awake();

        // speedUpBtn must contain a Button, a Text and a child named "fill" with an Image, or
        // Awake throws when it uses the missing lookup.
        _speedBtn = speedUpBtn.GetComponentInChildren<Button>();
        _speedText = speedUpBtn.GetComponentInChildren<Text>();
        _speedFill = speedUpBtn.Find("fill").GetComponent<Image>();
        // The button only opens the ad prompt; the countdown is driven by OnSpeedUpBtnClick, which
        // reads the stored speed-up time.
        _speedBtn.onClick.AddListener(_OpenAdTips);

        // Includes inactive children; ShowEveryProfit pairs these texts with cars by index.
        profitTextArray = transform.Find("ProfitTxt").GetComponentsInChildren<Text>(true);

        _selectSkinBtn = chooseBtns.transform.Find("UseBtn").GetComponent<Button>();
        _exitSelectBtn = chooseBtns.transform.Find("exitBtn").GetComponent<Button>();

        _selectSkinBtn.onClick.AddListener(_OnSelectBtnClick);
        _exitSelectBtn.onClick.AddListener(_OnExitSelectBtnClick);

        // A dictionary is a reference type, so this field and GlobaldataManager's buyTime share
        // one object and edits here show in global data at once.
        buyTimeDic = GlobaldataManager.Instance.buyTime;

        _tipsPool = ComponentPool<Text>.Create(buyTips, 10);

    }
    // Use this for initialization
    private void Start()
    {

        // The stored level is 0-based, so level 0 is shown as 合成库1级.
        SetLevelInfo(GlobaldataManager.Instance.level + 1);

        _speedText.text = "可加速";

        // Endless yoyo pulse between normal size and 1.1; OnSpeedUpBtnClick pauses it while a
        // speed-up runs and plays it again when idle.
        speedUpBtn.DOScale(new Vector3(1.1f, 1.1f, 0), 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        // Resumes a speed-up still running from an earlier session after the idle label and the
        // pulse are set up, so its countdown text and pause stand.
        OnSpeedUpBtnClick();
        SetCoinText();

        // Pairs each shop item with the car prefab at the same index, so carPrefabList must be at
        // least as long as siList; the shop textures are loaded by 1-based name, so item 0 uses
        // ShopCarTexture/1.
        for (int i = 0; i < siList.Count; i++)
        {
            siList[i].level = i;
            siList[i].carIndex = MyGameManager.Instance.pMgr.carPrefabList[i].carIndex;
            siList[i].skinIndex = MyGameManager.Instance.pMgr.carPrefabList[i].skinIndex;
            siList[i].carImg.texture = Resources.Load(string.Format("ShopCarTexture/{0}", i + 1)) as Texture;
        }

        // Values 0 to 39 index siList and need siList to be that long; 40 and 41 are the two
        // special cars; any other value marks nothing as in use.
        if (GlobaldataManager.Instance.carLevelIndex < 40)
        {
            siList[GlobaldataManager.Instance.carLevelIndex].isUsing = true;
        }
        else if (GlobaldataManager.Instance.carLevelIndex == 40)
        {
            specialCar_1.isUsing = true;
            specialCar_1.SetItem(1);
        }
        else if (GlobaldataManager.Instance.carLevelIndex == 41)
        {
            specialCar_2.isUsing = true;
            specialCar_2.SetItem(1);
        }

        SetShopItems();
    }

    private void OnEnable()
    {
        if (GlobaldataManager.Instance.isGetSpecialCar_1)
        {
            specialCar_1.gameObject.SetActive(true);
        }
        if (GlobaldataManager.Instance.isGetSpecialCar_2)
        {
            specialCar_2.gameObject.SetActive(true);
        }
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space))
        {
            ShowEveryProfit();
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            // Rebuilds the countdown from the stored clock time, so time that passed while the app
            // was out of focus is counted.
            OnSpeedUpBtnClick();
        }
        else
        {
            // Killing the tween stops the fill without running its onComplete, and unscheduling
            // stops the per-second tick until focus returns.
            _speedFill.DOKill();
            Scheduler.Instance.Unschedule(SetSpeedUpRestTimeText);
        }
    }

    public override void Show()
    {
        base.Show();
        BgModel.gameObject.SetActive(true);

    }

    public override void Hide()
    {
        base.Hide();
        BgModel.gameObject.SetActive(false);
        // Writes the shared speed-up dictionary back and saves the cars on every hide, not only
        // after a purchase.
        GlobaldataManager.Instance.buyTime = buyTimeDic;
        MyGameManager.Instance.pMgr.SaveUserCars();
    }

    /// <summary>
    /// 设置金币数
    /// </summary>
    public void SetCoinText()
    {
        coinTxt.text = GlobaldataManager.Instance.GetCoinNum();
    }

    public void SetLevelInfo(int level)
    {
        levelInfoTxt.text = string.Format("合成库" + level.ToString() + "级");
    }

    public void SetSelectBtnState(int state)
    {
        // State 0 gives the "use now" look with skinBtnSprs[0], and state 1 gives the "in use"
        // look with skinBtnSprs[1]; any other value leaves the button unchanged.
        switch (state)
        {
            case 0:
                _selectSkinBtn.GetComponentInChildren<Text>().color = _selectBtnColor;
                _selectSkinBtn.GetComponentInChildren<Text>().text = "立即使用";
                _selectSkinBtn.GetComponent<Image>().sprite = skinBtnSprs[0];
                break;
            case 1:
                _selectSkinBtn.GetComponentInChildren<Text>().color = Color.white;
                _selectSkinBtn.GetComponentInChildren<Text>().text = "使用中";
                _selectSkinBtn.GetComponent<Image>().sprite = skinBtnSprs[1];
                break;
            default:
                break;
        }
    }

    private void _OnSelectBtnClick()
    {
        SetSelectBtnState(1);
        GlobaldataManager.Instance.curCarIndex = cIndex;
        GlobaldataManager.Instance.curSkinIndex = sIndex;
        GlobaldataManager.Instance.carLevelIndex = carLevelIndex;
        // Clearing must come before the chosen item is flagged; otherwise the new in-use mark
        // would be wiped along with the old ones.
        ClearUsingLabel();
        if (carLevelIndex < 40)
        {
            siList[carLevelIndex].isUsing = true;
            siList[carLevelIndex].SetIsUsing();
        }
        else
        {
            if (carLevelIndex == 40)
            {
                specialCar_1.isUsing = true;
                specialCar_1.SetIsUsing();
            }
            if (carLevelIndex == 41)
            {
                specialCar_2.isUsing = true;
                specialCar_2.SetIsUsing();
            }

        }

        if (GlobaldataManager.Instance.isPlaySound)
        { SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click); }
    }

    private void _OnExitSelectBtnClick()
    {
        chooseBtns.SetActive(false);
        closeBtn.gameObject.SetActive(true);
        ClearSelectFrame();
        // Sets the player car back to the indices last committed in _OnSelectBtnClick, so a car
        // that was only previewed is not kept.
        MyGameManager.Instance.ChangePlayerCar(GlobaldataManager.Instance.curCarIndex, GlobaldataManager.Instance.curSkinIndex);
        MyGameManager.instance.mainMgr.ShowPlayer(false);
        if (GlobaldataManager.Instance.isPlaySound)
        { SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click); }
    }

    public void OnSpeedUpBtnClick()
    {
        // Treats the stored time as the moment the speed-up ends. Seconds left are that time minus
        // now, plus one. For example, 125.4 s ahead gives 126, which shows "02:06" with a fill of
        // 126/360 ≈ 0.35.
        if (GlobaldataManager.Instance.lastSpeedUpBeginTime == null) return;
        DateTime tmpDateTime = Convert.ToDateTime(GlobaldataManager.Instance.lastSpeedUpBeginTime);

        var due = tmpDateTime.Subtract(DateTime.Now);
        int time = (int)due.TotalSeconds + 1;
        // Only a remaining time of 0 to 360 seconds counts as running; a past time or one too far
        // ahead falls to the idle branch.
        if (time >= 0 && time <= 360)
        {
            _restTime = time;
            BgModel.GetComponent<PlatformManager>().OpenSpeedUp(true);
            _speedText.text = (time / 60).ToString("00") + ":" + (time % 60).ToString("00");

            // Disabling the Button component stops clicks on it while the countdown runs.
            _speedBtn.enabled = false;

            effect.SetActive(true);

            speedUpBtn.DOPause();

            _speedFill.fillAmount = time / 360f;
            Scheduler.Instance.Run(SetSpeedUpRestTimeText, interval: 1);
            // The fill drains linearly over the remaining seconds. When it reaches zero, the
            // completion callback restores the idle state, as the else branch does.
            _speedFill.DOFillAmount(0, time).SetEase(Ease.Linear).onComplete
                = () => {
                    BgModel.GetComponent<PlatformManager>().OpenSpeedUp(false);
                    _speedText.text = "可加速";
                    _speedBtn.enabled = true;

                    effect.SetActive(false);

                    speedUpBtn.DOPlay();

                    Scheduler.Instance.Unschedule(SetSpeedUpRestTimeText);
                };
        }
        else
        {
            // Idle state: empty fill, idle label, clickable button, effect off, pulse playing and
            // no tick scheduled.
            BgModel.GetComponent<PlatformManager>().OpenSpeedUp(false);
            _speedFill.fillAmount = 0;
            _speedText.text = "可加速";
            _speedBtn.enabled = true;

            effect.SetActive(false);

            speedUpBtn.DOPlay();

            Scheduler.Instance.Unschedule(SetSpeedUpRestTimeText);
        }
    }

    private void _OpenAdTips()
    {
        MyGameManager.Instance.tpMgr.ShowAdTips();
        if (GlobaldataManager.Instance.isPlaySound)
        { SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click); }
    }

    //设置商店的商品
    public void SetShopItems()
    {

        // Item 0 is always set to state 0; every other item is set by how many levels the player
        // is past it.
        int curLevel = GlobaldataManager.Instance.level;
        siList[0].SetItem(0);
        for (int i = 1; i < siList.Count; i++)
        {
            // With curLevel 6, an item at level 2 (difference 4) gets state 0. One at level 3
            // (difference 3) gets state 1 with "8级可购买", because 3+4+1 = 8 matches the 1-based
            // level label. One at level 7 gets state 2.
            if (curLevel - siList[i].level >= 4)
            {
                siList[i].SetItem(0);
            }
            else if (curLevel - siList[i].level < 4 && curLevel - siList[i].level >= 0)
            {
                siList[i].SetItem(1);
                siList[i].hadText.GetComponentInChildren<Text>().text = (siList[i].level + 4 + 1).ToString() + "级可购买";
            }
            else
            {
                siList[i].SetItem(2);
            }
        }
    }

    //清除使用中的标签
    public void ClearUsingLabel()
    {
        // Walks indices 0 to the current level inclusive, so siList needs more than level entries;
        // items above that keep their flags.
        for (int i = 0; i <= GlobaldataManager.Instance.level; i++)
        {
            siList[i].isUsing = false;
            siList[i].SetIsUsing();
        }

        specialCar_1.isUsing = false;
        specialCar_1.SetIsUsing();
        specialCar_2.isUsing = false;
        specialCar_2.SetIsUsing();
    }

    public void ClearSelectFrame()
    {
        for (int i = 0; i <= GlobaldataManager.Instance.level; i++)
        {
            siList[i].isSelect = false;
            siList[i].ShowSelectFrame(false);
        }

        specialCar_1.isSelect = false;
        specialCar_1.ShowSelectFrame(false);
        specialCar_2.isSelect = false;
        specialCar_2.ShowSelectFrame(false);
    }

    public void SetSelectFrame()
    {
        // Only the first selected item up to the current level gets its frame; the two special
        // cars follow their own isSelect flags.
        for (int i = 0; i <= GlobaldataManager.Instance.level; i++)
        {
            if (siList[i].isSelect)
            {
                siList[i].ShowSelectFrame(true);
                break;
            }
        }
        specialCar_1.ShowSelectFrame(specialCar_1.isSelect);
        specialCar_2.ShowSelectFrame(specialCar_2.isSelect);
    }

    public void ShowGetPrize(int level)
    {
        // The config prize for this level is added to the coins before the coin label is
        // refreshed.
        var prize = Singleton<GetComposeCarPrizeCfg>.Instance.GetPrize(level);
        GlobaldataManager.Instance.AddCoin(prize);
        SetCoinText();
        getPrizeTxt.text = "+" + ExchangeNumber.GetCoinNum(prize.ToString());
        // Shows at once, rises to y 10 over 0.5 s and grows to 1.3 then back over 0.25 s each. It
        // then hides at once and snaps to y -20, ready for the next prize.
        getPrizeTxt.DOFade(1, 0);
        getPrizeTxt.transform.DOLocalMoveY(10, 0.5f);
        getPrizeTxt.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.25f).onComplete = () =>
        {
            getPrizeTxt.transform.DOScale(Vector3.one, 0.25f).onComplete = () =>
            {
                getPrizeTxt.DOFade(0, 0);
                getPrizeTxt.transform.DOLocalMoveY(-20, 0);
            };
        };
        // Reports the same amount to JuLiangUN under the labels "coin" and "he_cheng_che".
        JuLiangUN.Instance.SendGetCoins("coin", "he_cheng_che", prize.ToString());
    }

    public void ShowEveryProfit()
    {
        var pMgr = BgModel.GetComponent<PlatformManager>();
        for (int i = 0; i < profitTextArray.Length; i++)
        {
            if (i < pMgr.carList.Count)
            {
                var tmp = profitTextArray[i];

                Vector2 pos;
                // Converts the car's screen point to a canvas-local point by offsetting from the
                // screen centre by 50 px and scaling by canvas size over screen size. On a
                // 1080-wide screen with a 720-wide canvas, x = 800 gives (800 − 540 + 50) × 0.667
                // ≈ 207.
                float x = cam.WorldToScreenPoint(pMgr.carList[i].transform.position).x;
                float y = cam.WorldToScreenPoint(pMgr.carList[i].transform.position).y;
                float width = canvasTrans.rect.width / Screen.width;
                float height = canvasTrans.rect.height / Screen.height;
                pos.x = (x - Screen.width / 2 + 50) * width;
                pos.y = (y - Screen.height / 2 + 50) * height;
                tmp.rectTransform.localPosition = pos;

                // Shows the config profit for this car's level, then rises 50 units over 1 s and
                // starts a 0.5 s fade-out after 0.5 s.
                tmp.text = "+" + ExchangeNumber.GetCoinNum(Singleton<GetShowCarProfitCfg>.Instance.GetShowNum(pMgr.carList[i].level).ToString());
                tmp.DOFade(1, 0);
                tmp.transform.DOLocalMoveY(pos.y + 50, 1).onComplete = () => { };
                Scheduler.Instance.RunOnce(() => { tmp.DOFade(0, 0.5f); }, 0.5f);
            }
            else
            {
                // Text slots beyond the number of cars are hidden at once.
                profitTextArray[i].DOFade(0, 0);
            }
        }
    }

    public void ShowBuyFailTips(buyResult result)
    {
        // Success results also use this method. Each tip is a pooled copy that is placed under
        // "frame" and reset to full alpha, because a returned copy was faded out.
        var t = _tipsPool.Spawn();
        t.transform.SetParent(transform.Find("frame"));
        t.transform.localScale = Vector2.one;
        t.transform.localPosition = _tipsTxtPos;
        t.DOFade(1, 0);
        switch (result)
        {
            case buyResult.Success:
                t.text = "购买成功，车来了！";
                t.color = _successColor;
                break;
            case buyResult.NoMoney:
                t.text = "金币不足~";
                t.color = _noMoneyColor;
                break;
            case buyResult.NoSpace:
                t.text = "车位不足，稍等片刻~";
                t.color = _noSpaceColor;
                break;
        }
        // The rise lasts 0.8 s, but the 0.3 s fade starts after 0.5 s, so the tip goes back to the
        // pool before the rise ends.
        t.transform.DOLocalMoveY(_tipsFlyHight, 0.8f).SetEase(Ease.OutBack);
        Scheduler.Instance.RunOnce(() =>
        {
            t.DOFade(0, 0.3f).onComplete = () => { _tipsPool.Despawn(t); };
        }, 0.5f);
    }

    public void SetSpeedUpRestTimeText()
    {
        // Decrements before formatting, so 126 shows "02:05". Values below zero are not shown, so
        // the label stays at "00:00" until the completion callback resets it.
        _restTime--;
        if (_restTime < 0) { return; }
        string tmpStr = (_restTime / 60).ToString("00") + ":" + (_restTime % 60).ToString("00");
        _speedText.text = tmpStr;
    }

    public void GMAddCoin()
    {
        // Adds a fixed coin amount and refreshes the main screen's coin label rather than this
        // panel's.
        GlobaldataManager.Instance.AddCoin(1000000000000000000);
        MyGameManager.Instance.mainMgr.SetCoinTxt();
    }

    public void GMClearAD()
    {
        GlobaldataManager.Instance.isFirstUseSpeedUp = true;
    }

}
