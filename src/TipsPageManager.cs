/*
 * Drives a single pop-up panel with three views: a new-car reward, an ad-for-speed-up offer and an
 * unlocked-scene notice. Each Show method turns on its own child and hides the others. The new-car
 * view spawns a display copy of the car from the pool, shows the coin prize for the next level,
 * and schedules _AutoGetPrize to pay it after ten seconds. The get button pays at once and cancels
 * that schedule, while the double button pays twice the prize after a reward ad. _curLevel, _car
 * and _prizeNum carry the state from ShowNewcar to the button handlers and the timer.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipsPageManager : MonoBehaviour {

    public GameObject newCarTips;
    public GameObject adTips;
    public GameObject adCar;
    public GameObject newSceneTips;
    public Button closeBtn;
    public Button closeBtn_2;
    public Button getBtn;
    public Button getDoubleBtn;
    public Button adBtn;
    public Text coinTxt;
    public Transform newCarRoot;
    public Text sceneName;
    public Button goBtn;
    public Image sceneImg;
    /// <summary>
    /// The level passed to the last ShowNewcar; it picks the car pool and the prize config entry.
    /// </summary>
    private int _curLevel;
    private Car _car;
    /// <summary>
    /// Coins _AutoGetPrize pays: the configured prize for the next level, or 0 from level 40 up.
    /// </summary>
    private long _prizeNum;

    private GameObject _firstSpeedUp;
    private GameObject _normalSpeedUp;

    void Awake () {
        closeBtn.onClick.AddListener (_OnCloseBtnClick);
        closeBtn_2.onClick.AddListener (_OnCloseBtnClick_2);
        adBtn.onClick.AddListener (_OnAdBtnClick);
        getBtn.onClick.AddListener (_OnGetBtnClick);
        getDoubleBtn.onClick.AddListener (_OnGetDoubleBtnClick);
        goBtn.onClick.AddListener (_OnGoBtnClick);
        // adTips must have children at btn/first and btn/normal.
        _firstSpeedUp = adTips.transform.Find("btn/first").gameObject;
        _normalSpeedUp = adTips.transform.Find("btn/normal").gameObject;
    }

    public void ShowUnlockNewScene () {
        gameObject.SetActive (true);
        newCarTips.SetActive (false);
        adTips.SetActive (false);
        newCarRoot.gameObject.SetActive (false);
        newSceneTips.SetActive (true);
        sceneName.text = GetGameSceneCfg.Instance.GetSceneName (GlobaldataManager.Instance.maxSceneLevel);
        // A texture must exist at dituSprite/ followed by maxSceneLevel; the sprite uses the whole
        // texture with its pivot at the bottom-left.
        var sideOfTile = Resources.Load("dituSprite/" + GlobaldataManager.Instance.maxSceneLevel) as Texture2D;
		var sp = Sprite.Create (sideOfTile, new Rect(0, 0, sideOfTile.width, sideOfTile.height), Vector2.zero);
        sceneImg.sprite = sp;
    }

    public void ShowAdTips() {
        gameObject.SetActive(true);
        newCarTips.SetActive(false);
        newSceneTips.SetActive(false);
        newCarRoot.gameObject.SetActive(true);
        adTips.SetActive(true);
        // The first speed-up offer shows a different button, because that use needs no ad, as
        // _OnAdBtnClick shows.
        if(GlobaldataManager.Instance.isFirstUseSpeedUp)
        {
            _firstSpeedUp.SetActive(true);
            _normalSpeedUp.SetActive(false);
        }
        else
        {
            _normalSpeedUp.SetActive(true);
            _firstSpeedUp.SetActive(false);
        }
    }

    public void ShowNewcar (int level) {
        // If an earlier new-car pop-up is still open, its prize is paid and its timer cancelled
        // before this call overwrites _curLevel, _car and _prizeNum.
        if (newCarTips.gameObject.activeInHierarchy) {
            _AutoGetPrize ();
            Scheduler.Instance.Unschedule (_AutoGetPrize);
        }
        // Nothing is shown below level 7, since level + 1 must reach 8.
        if (level + 1 >= 8) {
            // The tween loops forever (-1) and keeps running while the pop-up is hidden; the one
            // from an earlier pop-up is killed first, so they do not pile up.
            getDoubleBtn.transform.DOKill ();
            getDoubleBtn.transform.DOScale (Vector3.one * 1.1f, 0.3f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear);
            _curLevel = level;
            gameObject.SetActive (true);
            newCarTips.SetActive (true);
            newSceneTips.SetActive (false);
            newCarRoot.gameObject.SetActive (true);
            adTips.SetActive (false);
            adCar.SetActive(false);
            // From level 40 up, the coin line, coin icon and double button are hidden, and no
            // prize or timer is set.
            if (level >= 40) {
                base.transform.Find ("GetNewCar/Text (2)").gameObject.SetActive (false);
                base.transform.Find ("GetNewCar/coin").gameObject.SetActive (false);
                base.transform.Find ("GetNewCar/getDoubleButton").gameObject.SetActive (false);
                _prizeNum = 0L;
            } else {
                base.transform.Find ("GetNewCar/Text (2)").gameObject.SetActive (true);
                base.transform.Find ("GetNewCar/coin").gameObject.SetActive (true);
                base.transform.Find ("GetNewCar/getDoubleButton").gameObject.SetActive (true);
                _prizeNum = GetComposeCarPrizeCfg.Instance.GetPrize (level + 1);
                coinTxt.text = ExchangeNumber.GetCoinNum (_prizeNum.ToString ());
                // Pays the single prize automatically if the player does nothing for 10 seconds.
                Scheduler.Instance.RunOnce (_AutoGetPrize, 10f, false);
            }

            Transform t = MyGameManager.Instance.pMgr.carPoolList[level].Spawn (true).transform;
            // Layer is set on every child, because setting it on the root does not change its
            // children.
            foreach (var item in t.GetComponentsInChildren<Transform>()) {
                item.gameObject.layer = 16;
            }
            t.SetParent (newCarRoot);
            t.localScale = Vector3.one * 80;
            t.localPosition = new Vector3(0f, 12.9f, 270.4f);
            t.localEulerAngles = new Vector3 (0, -80.652f, 0);
            // From -80.652° to -440.652° is one full 360° turn over 3 s. FastBeyond360 makes it
            // spin the whole turn instead of taking the shortest path.
            t.DOLocalRotate(new Vector3(0, -440.652f, 0), 3f, RotateMode.FastBeyond360).SetEase(Ease.Linear);
            _car = t.GetComponent<Car>();
        }
    }

    void _OnAdBtnClick () {
        if (GlobaldataManager.Instance.isPlaySound) {
            SoundManager.Instance.PlayOtherSound (SoundManager.OtherSound.click);
        }
        // The first speed-up is free: it skips the ad and the network check and clears the flag so
        // later ones need an ad.
        if (GlobaldataManager.Instance.isFirstUseSpeedUp)
        {
            gameObject.SetActive (false);
            GlobaldataManager.Instance.isFirstUseSpeedUp = false;
            // Stores a time six minutes ahead as text in the current culture's format.
            GlobaldataManager.Instance.lastSpeedUpBeginTime = System.DateTime.Now.AddMinutes(6).ToString();
            MyGameManager.Instance.gMgr.OnSpeedUpBtnClick();
            return;
        }
        if (!CheckInternet.isConnetInternet()) {
            MyGameManager.Instance.ShowNoNetTips();
            return;
        }
        // The reward callback's three arguments are not used; the speed-up starts once the
        // callback runs.
        AdvertManager.Instance.CreateRewardAd ((b, i, s) => {
            gameObject.SetActive (false);
            GlobaldataManager.Instance.lastSpeedUpBeginTime = System.DateTime.Now.AddMinutes(6).ToString();
            MyGameManager.Instance.gMgr.OnSpeedUpBtnClick();
            JuLiangUN.Instance.SendAdShow ("jilishipin", "jiasu_hecheng");
        }, false);
    }

    void _OnCloseBtnClick () {
        gameObject.SetActive (false);
        if (GlobaldataManager.Instance.isPlaySound) {
            SoundManager.Instance.PlayOtherSound (SoundManager.OtherSound.click);
        }
    }

    void _OnCloseBtnClick_2 () {
        gameObject.SetActive (false);
        // Unlike the first close button, this one also shows the player again.
        MyGameManager.Instance.mainMgr.ShowPlayer (true);
        if (GlobaldataManager.Instance.isPlaySound) {
            SoundManager.Instance.PlayOtherSound (SoundManager.OtherSound.click);
        }
    }

    void _OnGetBtnClick () {
        // The analytics events are sent only below level 40; the prize is read again from config
        // for the same level + 1 entry as _prizeNum.
        if (_curLevel < 40) {
            var prize = GetComposeCarPrizeCfg.Instance.GetPrize (_curLevel + 1);
            JuLiangUN.Instance.SendLevelUp (prize.ToString (), _curLevel - 1, _curLevel, "normal");
            JuLiangUN.Instance.SendGetCoins ("coin", "hechengxinche_putong", prize.ToString ());
        }
        // Pays _prizeNum, which is 0 from level 40 up, and closes the panel.
        _AutoGetPrize ();
        Scheduler.Instance.Unschedule (_AutoGetPrize);
        if (GlobaldataManager.Instance.isPlaySound) {
            SoundManager.Instance.PlayOtherSound (SoundManager.OtherSound.click);
        }
        if (_curLevel >= 40) {
            MyGameManager.Instance.dlMgr.OnTipsConfirmBtnClick ();
            // Levels 40 and 41 each set their own special-car flag.
            if (_curLevel == 40) {
                GlobaldataManager.Instance.isGetSpecialCar_1 = true;
            } else if (_curLevel == 41) {
                GlobaldataManager.Instance.isGetSpecialCar_2 = true;
            }
        }
    }

    void _OnGetDoubleBtnClick () {
        if (GlobaldataManager.Instance.isPlaySound) {
            SoundManager.Instance.PlayOtherSound (SoundManager.OtherSound.click);
        }
        if (!CheckInternet.isConnetInternet()) {
            MyGameManager.Instance.ShowNoNetTips();
            return;
        }
        AdvertManager.Instance.CreateRewardAd ((b, i, s) => {
            // For example, a configured prize of 500 pays 1000. Cancelling the timer stops the
            // single prize from being paid as well.
            long prizeNum = GetComposeCarPrizeCfg.Instance.GetPrize (_curLevel + 1) * 2;
            JuLiangUN.Instance.SendLevelUp (prizeNum.ToString (), _curLevel - 1, _curLevel, "double");
            JuLiangUN.Instance.SendGetCoins ("coin", "hechengxinche_shuangbei", prizeNum.ToString ());
            JuLiangUN.Instance.SendAdShow ("jilishipin", "hechengxinche");
            //奖励
            GlobaldataManager.Instance.AddCoin (prizeNum);
            MyGameManager.Instance.gMgr.SetCoinText ();
            Scheduler.Instance.Unschedule (_AutoGetPrize);
            // Returns the display car to the pool list for _curLevel.
            MyGameManager.Instance.gMgr.BgModel.GetComponent<PlatformManager> ().carPoolList[_curLevel].Despawn (_car, true);
            gameObject.SetActive (false);
        }, false);
    }

    /// <summary>
    /// Shared payout: called by the 10-second timer, by the get button, and by ShowNewcar when a
    /// pop-up is replaced.
    /// </summary>
    void _AutoGetPrize () {
        GlobaldataManager.Instance.AddCoin (_prizeNum);
        MyGameManager.Instance.gMgr.SetCoinText ();
        MyGameManager.Instance.pMgr.carPoolList[_curLevel].Despawn (_car, true);
        gameObject.SetActive (false);
    }

    void _OnGoBtnClick () {
        gameObject.SetActive (false);
        // Switches the current scene to the highest unlocked one, then rebuilds the background for
        // it.
        GlobaldataManager.Instance.sceneLevel = GlobaldataManager.Instance.maxSceneLevel;
        MyGameManager.Instance.mainMgr.SetBg ();
        MyGameManager.Instance.mainMgr.ShowPlayer (true);
        if (GlobaldataManager.Instance.isPlaySound) {
            SoundManager.Instance.PlayOtherSound (SoundManager.OtherSound.click);
        }
    }
}
