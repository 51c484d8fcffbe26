using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI of the match: time, car count, ranks, kill tips, the result panel, the rebirth offer, and the
/// pooled labels and markers that follow points of the arena.
/// </summary>
public class UIManager : MonoSingleton_OnlyGM<UIManager>
{
    public GameInfoManager GameInfo;
    public SettlementManager Settlement;
    public GameObject ReBirth;          // the rebirth offer
    public Button ReBirthBtn;
    public Button GiveUpBtn;
    public Text TimeExCutDown;          // the rebirth countdown number

    // Pooled under GameInfo, the match HUD, so they hide with it at the result.
    public GameObject NameLabel;        // car name
    public GameObject EnemyPoint;       // marker of an off-screen opponent
    public GameObject TipsLabel;        // floating "+n米"
    public GameObject BuffTips;         // floating power-up icon
    public GameObject BuffCutDownIcon;  // power-up countdown (BuffCutDown)

    void Awake()
    {
        ReBirthBtn.onClick.AddListener(OnReBirthBtnClick);
        GiveUpBtn.onClick.AddListener(OnGiveUpBtnClick);
    }

    /// <summary>
    /// mm:ss, rounded up, so the start shows 01:30 and the end 00:00.
    /// </summary>
    public void ShowLeftTime(float secondsLeft, bool show)
    {
        GameInfo.TimeLabel.gameObject.SetActive(show);
        int s = Mathf.CeilToInt(Mathf.Max(secondsLeft, 0));
        GameInfo.SetTime((s / 60).ToString("00") + ":" + (s % 60).ToString("00"));
    }

    public void SetEnemyNums(int left, int total)
    {
        GameInfo.SetRestCarNum(left, total);
    }

    public void SetRankInfos(List<RankInfo> infos)
    {
        GameInfo.SetRankItem(infos);
    }

    public void ShowKill(string killer, string killed)
    {
        GameInfo.ShowKillTips(killer, killed);
    }

    public void ShowResult(bool win, int len, int rank, int kill, int star)
    {
        Settlement.gameObject.SetActive(true);
        if (win)
        {
            Settlement.ShowWin(len, rank, kill, star);
        }
        else
        {
            Settlement.ShowLose(len, rank, kill, star);
        }
    }

    public RectTransform CreateNameLabel(string name, Vector3 worldPos)
    {
        GameObject go = CreateUI("NameLabel", NameLabel, worldPos);
        go.GetComponentInChildren<Text>().text = name;
        return go.GetComponent<RectTransform>();
    }

    public GameObject CreateEnemyPoint(Vector3 worldPos, Color color)
    {
        GameObject go = CreateUI("EnemyPoint", EnemyPoint, worldPos);
        go.GetComponentInChildren<Image>().color = color;
        return go;
    }

    /// <summary>
    /// The tip goes back to the pool at the end of its animation (TipsEvent.ShowEnd).
    /// </summary>
    public void CreateTipsLabel(string text, Vector3 worldPos)
    {
        GameObject go = CreateUI("TipsLabel", TipsLabel, worldPos);
        go.GetComponentInChildren<Text>().text = text;
    }

    public void CreateBuffTips(BuffType buffType, Vector3 worldPos)
    {
        GameObject go = CreateUI("BuffTips", BuffTips, worldPos);
        go.GetComponentInChildren<Image>().sprite = ResourceManager.instance.GetBuffCutDownIcon(buffType.ToString());
    }

    /// <summary>
    /// The icon places itself once given its target (BuffCutDown.SetFollowTarget).
    /// </summary>
    public GameObject CreateBuffCutDown()
    {
        return CreateUI("BuffCutDown", BuffCutDownIcon, Vector3.zero);
    }

    /// <summary>
    /// Each rebirth second shows its number, which hides one second later.
    /// </summary>
    public void ShowTimeExCutDown(int time)
    {
        TimeExCutDown.text = time.ToString();
        TimeExCutDown.gameObject.SetActive(true);
        CancelInvoke("HideTimeExCutDown");
        Invoke("HideTimeExCutDown", 1f);
    }

    void HideTimeExCutDown()
    {
        TimeExCutDown.gameObject.SetActive(false);
    }

    public void ShowReBirth(bool show)
    {
        ReBirth.SetActive(show);
    }

    void OnReBirthBtnClick()
    {
        // Rebirth is offered once a match.
        ShowReBirth(false);
        Global.instance.UseReBirth = true;
        Global.instance.Player.BeginRebirth(3);
    }

    void OnGiveUpBtnClick()
    {
        ShowReBirth(false);
        Global.instance.Player.GetComponent<PlayerInit>().CallResult();
    }

    /// <summary>
    /// A pooled UI object under GameInfo at the world point's screen position in canvas units
    /// (screen point times Global.ScreenScalex/y, as BuffCutDown places itself).
    /// </summary>
    GameObject CreateUI(string key, GameObject prefab, Vector3 worldPos)
    {
        GameObject go = GameObjectPool.instance.CreateObject(key, prefab, Vector3.zero, Quaternion.identity);
        go.transform.SetParent(GameInfo.transform, false);
        Vector3 p = Camera.main.WorldToScreenPoint(worldPos);
        p.x *= Global.instance.ScreenScalex;
        p.y *= Global.instance.ScreenScaley;
        p.z = 0;
        go.transform.localPosition = p;
        return go;
    }
}
