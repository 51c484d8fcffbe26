using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the in-game HUD. It shows a pulsing tips banner and a kill notice that slides upward, and
/// it refreshes the timer, the remaining car count and the rank rows from values passed in by
/// callers.
/// </summary>
public class GameInfoManager : MonoBehaviour
{
    public GameObject killTipsObj;
    public GameObject tips;
    public Text restNum;
    public Text killTips;
    private Transform _tipsBg;
    private Transform _tipsText;
    private float _initY;
    private bool _isPlayKiiltips;
    private StringBuilder m_StringBuilder = new StringBuilder(20);

    public List<RankItem> riList;

    public Text TimeLabel;

    public void SetTime(string timestring)
    {
        TimeLabel.text = timestring;
    }
    
    void Awake()
    {
        // Only the tips object's "tipsText" child is scaled; _initY is the resting height the kill
        // notice goes back to.
        _tipsBg = tips.transform.Find("tipsText");
        _initY = killTipsObj.transform.localPosition.y;
        _isPlayKiiltips = false;
    }

    void Start()
    {
        // A loop count of -1 with Yoyo makes the banner swell to 1.2 and shrink back forever.
        _tipsBg.DOScale(Vector2.one * 1.2f, 0.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        
    }

    public void SetRestCarNum(int restCarNum, int totalNum)
    {     
        // One builder is reused for every update; it must be cleared first or the text would pile
        // up. Example output: 5/20.
        m_StringBuilder.Clear();
        restNum.text = m_StringBuilder.AppendFormat("{0:G}/{1:G}", restCarNum, totalNum).ToString();
    }

    public void CloseTips()
    {
        tips.SetActive(false);
    }

    public void ShowKillTips(string name1, string name2)
    {
        // A notice that arrives while another is still moving is dropped, not queued.
        if (_isPlayKiiltips)
            return;
        _isPlayKiiltips = true;
        killTipsObj.SetActive(true);
        killTips.text = "<color=#FFD68E>" + name1 + "</color>" + " 击杀了 <color=#82889D>" + name2 + "</color>";
        // The notice rises 100 units over one second, then hides and jumps back to _initY so the
        // next notice starts from the same place.
        killTipsObj.transform.DOLocalMoveY(_initY + 100f, 1f).SetEase(Ease.OutCubic).onComplete = () =>
        {
            killTipsObj.SetActive(false);
            killTipsObj.transform.DOLocalMoveY(_initY, 0f);
            _isPlayKiiltips = false;
        };
    }

    public void SetRankItem(List<RankInfo> infoList)
    {
        for (int i = 0; i < riList.Count; i++)
        {
            // A row is shown only if it has matching info flagged isShow; extra rows and rows with
            // hidden entries are turned off.
            if (i < infoList.Count && infoList[i].isShow)
            {
                riList[i].gameObject.SetActive(true);
                riList[i].SetInfo(infoList[i]);
            }
            else
            {
                riList[i].gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        
    }

    

    
}
