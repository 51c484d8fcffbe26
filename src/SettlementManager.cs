using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Util;

/// <summary>
/// Result screen for a round: computes the coin and star reward, shows the win or lose panel, and
/// pays out with or without a doubling ad.
/// </summary>
public class SettlementManager : MonoBehaviour
{
    public NoNetTips noNetTips;

    public GameObject win;
    public GameObject lose;
    long _getCoin;
    int _getStar;

    public Text winLenTxt;
    public Text winRankTxt;
    public Text winKillNumTxt;
    public Text winGarageLevelTxt;
    public Text winCoinNumTxt;

    public Text loseLenTxt;
    public Text loseRankTxt;
    public Text loseKillNumTxt;
    public Text loseGarageLevelTxt;
    public Text loseCoinNumTxt;
    public List<GameObject> loseStarList;

    string _result;
    int _rank;
    int _kill;
    int _length;
    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // In the editor only, Space shows a win with 1 star and Q a loss with 5 stars, both with
        // zero length, rank and kills.
#if UNITY_EDITOR
        if (Input.GetKeyUp(KeyCode.Space))
        {
            ShowWin(0, 0, 0, 1);
        }

        if (Input.GetKeyUp(KeyCode.Q))
        {
            ShowLose(0, 0, 0, 5);
        }
#endif
    }

    /// <summary>
    /// Reward path: needs a connection; after the ad callback coins are multiplied by 2 * stars and
    /// stars by 3, then the Main scene loads.
    /// </summary>
    public void OnAdBtnClick()
    {
        MonoSingleton_OnlyGM<AudioManager>.Instance.PlayBtnClick();
        if (!CheckInternet.isConnetInternet())
        {
            noNetTips.ShowNoNetTips();
            return;
        }

        // The callback's arguments are not checked; every invocation pays the doubled reward and
        // reports it.
        MonoSingleton_OnlyGM<AdvertManager>.Instance.CreateRewardAd((bool b, int i, string s) =>
        {
            JuLiangUN.Instance.SendAdShow("jilishipin", "jiesuanjiangli");
            // Example: 300 base coins and 2 stars give 300 * 2 * 2 = 1200 coins and 6 stars.
            JuLiangUN.Instance.SendGetCoins("coin", "jiesuan_shuangbei", (_getCoin * _getStar * 2).ToString());
            JuLiangUN.Instance.SendGetCoins("star", "jiesuan_shuangbei", (_getStar * 3).ToString());
            JuLiangUN.Instance.SendEndPlay(Singleton<GetGameSceneCfg>.Instance.GetSceneName(Singleton<GlobaldataManager>.Instance.sceneLevel), Singleton<GlobaldataManager>.Instance.sceneLevel.ToString(), _result, (int)MonoSingleton_OnlyGM<Global>.Instance.UseTime, _rank, _kill, _getStar * 3, _length, MonoSingleton_OnlyGM<Global>.Instance.DieTime,
                (_getCoin * _getStar * 2).ToString());
            MonoSingleton_OnlyGM<AudioManager>.Instance.PlayBtnClick();
            Singleton<GlobaldataManager>.Instance.AddCoin(_getCoin * _getStar * 2);
            Singleton<GlobaldataManager>.Instance.starNum += (_getStar * 3);
            SceneManager.LoadScene("Main");
        }, false);
    }

    /// <summary>
    /// Plain payout: the base coins and stars as computed in ShowWin or ShowLose, then back to the
    /// Main scene.
    /// </summary>
    public void OnBtnClick()
    {
        JuLiangUN.Instance.SendGetCoins("coin", "jiesuan_putong", _getCoin.ToString());
        JuLiangUN.Instance.SendGetCoins("star", "jiesuan_putong", _getStar.ToString());
        JuLiangUN.Instance.SendEndPlay(Singleton<GetGameSceneCfg>.Instance.GetSceneName(Singleton<GlobaldataManager>.Instance.sceneLevel), Singleton<GlobaldataManager>.Instance.sceneLevel.ToString(), _result, (int)MonoSingleton_OnlyGM<Global>.Instance.UseTime, _rank, _kill, _getStar, _length, MonoSingleton_OnlyGM<Global>.Instance.DieTime, _getCoin.ToString());
        MonoSingleton_OnlyGM<AudioManager>.Instance.PlayBtnClick();
        Singleton<GlobaldataManager>.Instance.AddCoin(_getCoin);
        Singleton<GlobaldataManager>.Instance.starNum += _getStar;
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Fills and shows the win panel; fields stored here feed the later payout and report calls, so
    /// it must run before either button is used.
    /// </summary>
    public void ShowWin(int finalLen, int rank, int killNum, int getStarNum)
    {
        _getCoin = Singleton<GetSettlementCoinCfg>.Instance.GetCoinNum(Singleton<GlobaldataManager>.Instance.level);
        _getStar = getStarNum;
        // Coins scale with stars as 0.2 + 0.2 * stars: a config value of 1000 with 3 stars gives
        // 800; with 0 stars, 200. The cast to long truncates.
        _getCoin = (long)(_getCoin * (0.2f + 0.2f * _getStar));

        winRankTxt.text = "排名：" + rank.ToString();
        winKillNumTxt.text = "击杀：" + killNum.ToString();
        winLenTxt.text = finalLen.ToString() + "米";
        winCoinNumTxt.text = ExchangeNumber.GetCoinNum(_getCoin.ToString());
        winGarageLevelTxt.text = "合成库" + (Singleton<GlobaldataManager>.Instance.level + 1) + "级";
        win.SetActive(true);
        lose.SetActive(false);
        Transform adBtn = win.transform.Find("Button02");
        Transform noAdBtn = win.transform.Find("Button01");

        adBtn.GetComponentInChildren<Text>().text = "获取" + (getStarNum * 3).ToString() + "颗星\n" + "和" + (2 * getStarNum) + "倍金币";
        // Listeners are added on every call, so calling this twice on one panel fires the payout
        // once per registration.
        adBtn.GetComponent<Button>().onClick.AddListener(OnAdBtnClick);
        noAdBtn.GetComponent<Button>().onClick.AddListener(OnBtnClick);

        // The panel animation starts 4.5 s after the panel is shown.
        MonoSingleton<Scheduler>.Instance.RunOnce(() =>
        {
            win.GetComponent<Animator>().Play("Settlement01");
        }, 4.5f, false);

        _result = "success";
        _rank = rank;
        _kill = killNum;
        _length = finalLen;
        // Keeps the best length ever reached; equal or shorter lengths leave it unchanged.
        if (finalLen > Singleton<GlobaldataManager>.Instance.maxLength)
        {
            Singleton<GlobaldataManager>.Instance.maxLength = finalLen;
        }
    }

    /// <summary>
    /// Same reward rule as ShowWin; it also lights the first getStarNum star icons and hides the
    /// rest.
    /// </summary>
    public void ShowLose(int finalLen, int rank, int killNum, int getStarNum)
    {
        _getCoin = Singleton<GetSettlementCoinCfg>.Instance.GetCoinNum(Singleton<GlobaldataManager>.Instance.level);
        _getStar = getStarNum;
        _getCoin = (long)(_getCoin * (0.2f + 0.2f * _getStar));

        loseRankTxt.text = "排名：" + rank.ToString();
        loseKillNumTxt.text = "击杀：" + killNum.ToString();
        loseLenTxt.text = finalLen.ToString() + "米";
        loseCoinNumTxt.text = ExchangeNumber.GetCoinNum(_getCoin.ToString());
        loseGarageLevelTxt.text = "合成库" + (Singleton<GlobaldataManager>.Instance.level + 1) + "级";

        for (int i = 0; i < loseStarList.Count; i++)
        {
            if(i < getStarNum)
            {
                loseStarList[i].SetActive(true);
            }
            else
            {
                loseStarList[i].SetActive(false);
            }
        }

        win.SetActive(false);
        lose.SetActive(true);
        Transform adBtn = lose.transform.Find("Button02");
        Transform noAdBtn = lose.transform.Find("Button01");

        adBtn.GetComponentInChildren<Text>().text = "获取" + (getStarNum * 3).ToString() + "颗星\n" + "和" + (2 * getStarNum) + "倍金币";
        adBtn.GetComponent<Button>().onClick.AddListener(OnAdBtnClick);
        noAdBtn.GetComponent<Button>().onClick.AddListener(OnBtnClick);

        MonoSingleton<Scheduler>.Instance.RunOnce(() =>
        {
            lose.GetComponent<Animator>().Play("Settlement01");
        }, 4.5f, false);

        _result = "fail";
        _rank = rank;
        _kill = killNum;
        _length = finalLen;
        if (finalLen > Singleton<GlobaldataManager>.Instance.maxLength)
        {
            Singleton<GlobaldataManager>.Instance.maxLength = finalLen;
        }
    }
}
