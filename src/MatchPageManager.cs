/*
 * Shows a matchmaking wait: the dots animate in a loop while the bar fills over a random 1 to 4
 * seconds, shown in the tips text, after which scheduled tasks are cleared and the Game scene
 * loads.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;

public class MatchPageManager : MonoBehaviour
{
    public Text tipsText;
    public Text dotText;
    public Image fillBar;
    private int _loadTime;
    void Start()
    {
        dotText.DOText("...", 1, true).SetLoops(-1);
        fillBar.fillAmount = 0;
        _loadTime = Random.Range(1, 5);
        tipsText.text = "预计用时:" + _loadTime.ToString() + "s";
        fillBar.DOFillAmount(1, _loadTime).onComplete = () =>
        {
            Scheduler.Instance.UnscheduleAll();
            SceneManager.LoadScene("Game");
        };
    }
}
