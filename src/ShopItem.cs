/*
 * Displays one car entry in the shop grid. SetItem shows the entry as buyable (0), owned (1) or
 * locked (2). SetPrice derives the price from the level's base price and from how many times that
 * level has been bought. The buy and select buttons act on the shared game manager gMgr. Purchase
 * counts live in gMgr.buyTimeDic and coins in GlobaldataManager, so one purchase raises the price
 * SetPrice computes for every item of the same level once it runs again. Selecting an item writes
 * its indices into gMgr and asks gMgr to redraw the selection frames.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Passed to gMgr.ShowBuyFailTips for every purchase outcome, including Success.
/// </summary>
public enum buyResult
{
    Success,        //购买成功
    NoMoney,        //没钱
    NoSpace         //空间不足
}

public class ShopItem : MonoBehaviour
{
    /// <summary>
    /// 赛车级别
    /// </summary>
    public Text carLevelTxt;
    /// <summary>
    /// 绿色背景
    /// </summary>
    public GameObject canBuyBg;
    /// <summary>
    /// 已拥有
    /// </summary>
    public GameObject hadText;
    /// <summary>
    /// 赛车图
    /// </summary>
    public RawImage carImg;
    /// <summary>
    /// 使用中
    /// </summary>
    public GameObject usingLabel;
    /// <summary>
    /// 未拥有label
    /// </summary>
    public GameObject dontHaveLabel;
    /// <summary>
    /// 上锁的图标label
    /// </summary>
    public GameObject lockImg;
    /// <summary>
    /// 购买按钮
    /// </summary>
    public GameObject buyBtn;
    /// <summary>
    /// 价格显示
    /// </summary>
    public GameObject price;
    /// <summary>
    /// 价格Txt
    /// </summary>
    public Text priceTxt;
    /// <summary>
    /// 选中框
    /// </summary>
    public GameObject selectFrame;
    /// <summary>
    /// 查看属性按钮
    /// </summary>
    public Button selectBtn_1;
    /// <summary>
    /// Both select buttons lead to OnSelectBtnClick, and SetItem disables both in the locked state.
    /// </summary>
    public Button selectBtn_2;

    /// <summary>
    /// carIndex, skinIndex and level are copied into gMgr when this item is selected, and level
    /// also keys the price lookups.
    /// </summary>
    public int carIndex;
    public int skinIndex;

    /// <summary>
    /// Set by SetPrice and read by OnBuyBtnClick. It stays 0 until SetPrice has run, which SetItem
    /// does only for state 0.
    /// </summary>
    public long curPrice;

    public bool isSelect;
    /// <summary>
    /// 当前模块的状态
    /// </summary>
    public int itemState;
    public int level;

    /// <summary>
    /// Shown through usingLabel by SetIsUsing, and by SetItem in states 0 and 1.
    /// </summary>
    public bool isUsing;

    Button _buyBtn;
    /// <summary>
    /// Awake runs once per instance, so each listener is registered a single time.
    /// </summary>
    private void Awake()
    {
        selectBtn_1.onClick.AddListener(OnSelectBtnClick);
        selectBtn_2.onClick.AddListener(OnSelectBtnClick);

        _buyBtn = buyBtn.GetComponent<Button>();
        _buyBtn.onClick.AddListener(OnBuyBtnClick);
    }

    public void SetIsUsing()
    {
        usingLabel.SetActive(isUsing);
    }
    
    public void OnSelectBtnClick()
    {
        // These indices are written before the isSelect check, so clicking an already selected
        // item still updates gMgr before returning early.
        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.cIndex = carIndex;
        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.sIndex = skinIndex;
        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.carLevelIndex = level;
        if (!isSelect)
        {
            MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.SetSelectBtnState(0);
        }
        else
        {
            return;
        }

        // A newly selected item first gets state 0, which is replaced by 1 only when this car is
        // the one in use.
        if (isUsing)                      //如果是使用中的
        {
            MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.SetSelectBtnState(1);           //状态设为1
        }
        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.ClearSelectFrame();                   //清除上一次选中的角色选中框
        isSelect = true;
        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.SetSelectFrame();
        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.chooseBtns.SetActive(true);
        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.closeBtn.gameObject.SetActive(false);
    }

    public void ShowSelectFrame(bool b)
    {
        selectFrame.SetActive(b);
    }

    public void SetItem(int state)
    {
        switch (state)
        {
            case 0:
                carLevelTxt.text = (level + 1).ToString();
                canBuyBg.SetActive(true);
                hadText.SetActive(false);
                usingLabel.SetActive(isUsing);
                carImg.gameObject.SetActive(true);
                dontHaveLabel.SetActive(false);
                lockImg.SetActive(false);
                buyBtn.SetActive(true);
                price.SetActive(true);
                SetPrice();
                selectBtn_1.enabled = true;
                selectBtn_2.enabled = true;
                break;

            case 1:
                // Only the owned state skips rewriting the level text at level 40 or above; states
                // 0 and 2 always write it.
                if(level < 40)              //到达40及 级别就没有了
                {
                    carLevelTxt.text = (level + 1).ToString();
                }
                canBuyBg.SetActive(false);
                hadText.SetActive(true);
                usingLabel.SetActive(isUsing);
                carImg.gameObject.SetActive(true);
                dontHaveLabel.SetActive(false);
                lockImg.SetActive(false);
                buyBtn.SetActive(false);
                price.SetActive(false);
                selectBtn_1.enabled = true;
                selectBtn_2.enabled = true;
                break;

            case 2:
                carLevelTxt.text = (level + 1).ToString();
                canBuyBg.SetActive(false);
                hadText.SetActive(false);
                usingLabel.SetActive(false);
                carImg.gameObject.SetActive(false);
                dontHaveLabel.SetActive(true);
                lockImg.SetActive(true);
                buyBtn.SetActive(false);
                price.SetActive(false);
                selectBtn_1.enabled = false;
                selectBtn_2.enabled = false;
                break;
        }
    }

    /// <summary>
    /// The price is base * exponent^n, where n is this level's purchase count, and a level absent
    /// from buyTimeDic counts as n = 0, giving the base price. For example, base 1000, exponent 1.5
    /// and n = 2 give 1000 * 2.25 = 2250. The product is computed in float and then truncated by
    /// the cast to long.
    /// </summary>
    public void SetPrice()
    {
        long p = Singleton<GetCarPriceCfg>.Instance.GetPrice(level);
        float e = Singleton<GetCarPriceCfg>.Instance.GetExponential(level);
        int n = 0;
        foreach (KeyValuePair<int, int> kv in MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.buyTimeDic)
        {
            if (kv.Key == level)
            {
                n = kv.Value;
                break;
            }
        }
        curPrice = (long)(p * Mathf.Pow(e, n));
        priceTxt.text = ExchangeNumber.GetCoinNum(curPrice.ToString());
    }

    public void OnBuyBtnClick()
    {
        if (Singleton<GlobaldataManager>.Instance.isPlaySound)
        {
            SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click);
        }

        long coinNum;
        // coinNum is stored as a string. If it fails to parse, TryParse yields 0, so any positive
        // price is refused as NoMoney.
        long.TryParse(Singleton<GlobaldataManager>.Instance.coinNum, out coinNum);
        if (coinNum < curPrice)
        {
            MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.ShowBuyFailTips(buyResult.NoMoney);
            return;
        }
        // The money check runs first, so a player short of both coins and space sees NoMoney. The
        // car list is capped at 18.
        if (MonoSingleton_OnlyGM<MyGameManager>.Instance.pMgr.carList.Count >= 18)
        {
            MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.ShowBuyFailTips(buyResult.NoSpace);
            return;
        }
        // Coins are deducted only after both checks pass.
        Singleton<GlobaldataManager>.Instance.SubCoin(curPrice);
        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.SetCoinText();
        // Only an existing key is incremented, so a level missing from buyTimeDic keeps a count of
        // 0 and its price never rises. The break right after the write ends the loop before the
        // changed dictionary is enumerated further.
        foreach (KeyValuePair<int, int> kv in MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.buyTimeDic)
        {
            if (kv.Key == level)
            {
                MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.buyTimeDic[level] = kv.Value + 1;
                break;
            }
        }
        // The price is recomputed after the count rises, so this item shows the next purchase
        // price.
        SetPrice();
        MonoSingleton_OnlyGM<MyGameManager>.Instance.pMgr.BuyCar(level);
        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.ShowBuyFailTips(buyResult.Success);
    }
}
