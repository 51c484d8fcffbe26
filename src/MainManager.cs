/*
 * Drives the main menu screen. Awake wires each menu button to open a panel held by MyGameManager,
 * and most of them also hide the car preview. Start copies coin, star, best-distance and
 * player-name values from GlobaldataManager into the UI, starts a looping pulse on the start
 * button and loads the background for the current level. The start button sends new players to a
 * separate scene and everyone else to the mpMgr panel. Name edits are cut to six characters and
 * saved to both managers.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Util;
using UnityEngine.UI;
public class MainManager : MonoBehaviour
{
    public RawImage Bg;
    public Button dailyLoginBtn;
    public Button garageBtn;
    public Button levelChooseBtn;
    public Button settingBtn;
    public InputField userNameInput;
    public Text coinTxt;
    public Text starTxt;
    public Text maxLengthTxt;
    public Car player;
    public Transform startBtn;
    public GameObject guide;
    public GameObject notGuideThing;
    /// <summary>
    /// The guide and notGuideThing objects are set from isNewPlayer only here, so a later change to
    /// that flag is not shown until Awake runs again.
    /// </summary>
    private void Awake()
    {
        userNameInput.onEndEdit.AddListener(Input_End);
        dailyLoginBtn.onClick.AddListener(() =>
        {
            
            MonoSingleton_OnlyGM<MyGameManager>.Instance.dlMgr.Show();
            ShowPlayer(false);
            if (Singleton<GlobaldataManager>.Instance.isPlaySound)
            {
                SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click);
            }
        });
        // The garage button is the only one that also hides this menu; the other panels open with
        // the menu still active.
        garageBtn.onClick.AddListener(() => {
            
            MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.Show();
            Hide();
            ShowPlayer(false);
            if (Singleton<GlobaldataManager>.Instance.isPlaySound)
            {
                SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click);
            }
        });
        levelChooseBtn.onClick.AddListener(() => {
            
            MonoSingleton_OnlyGM<MyGameManager>.Instance.lMgr.Show();
            ShowPlayer(false);
            if (Singleton<GlobaldataManager>.Instance.isPlaySound)
            {
                SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click);
            }
        });
        settingBtn.onClick.AddListener(() => {
            
            MonoSingleton_OnlyGM<MyGameManager>.Instance.sMgr.Show();
            ShowPlayer(false);
            if (Singleton<GlobaldataManager>.Instance.isPlaySound)
            {
                SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click);
            }
        });
        startBtn.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (Singleton<GlobaldataManager>.Instance.isPlaySound)
            {
                SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click);
            }
            // New players leave for the GameFirst scene, and every scheduled task is cancelled
            // before the load.
            if (Singleton<GlobaldataManager>.Instance.isNewPlayer)
            {
                MonoSingleton<Scheduler>.Instance.UnscheduleAll();
                SceneManager.LoadScene("GameFirst");
            }
            else
            {
                MonoSingleton_OnlyGM<MyGameManager>.Instance.mpMgr.gameObject.SetActive(true);
            }
            // This call runs on both branches, passing the scene name looked up from sceneLevel
            // and the level number as a string.
            JuLiangUN.Instance.SendStartPlay(Singleton<GetGameSceneCfg>.Instance.GetSceneName(Singleton<GlobaldataManager>.Instance.sceneLevel), Singleton<GlobaldataManager>.Instance.sceneLevel.ToString());
        });
        guide.SetActive(Singleton<GlobaldataManager>.Instance.isNewPlayer);
        notGuideThing.SetActive(!Singleton<GlobaldataManager>.Instance.isNewPlayer);
    }
    public void Show()
    {
        gameObject.SetActive(true);
        ShowPlayer(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    public void ShowPlayer(bool b)
    {
        player.gameObject.SetActive(b);
    }
    void Start()
    {
        SetCoinTxt();
        starTxt.text = Singleton<GlobaldataManager>.Instance.starNum.ToString();
        // The best distance is placed as-is between the label and the metre unit, so a value of
        // 350 shows the label, then 350, then the unit.
        maxLengthTxt.text = "历史最长：" + Singleton<GlobaldataManager>.Instance.maxLength + "米";
        if (Singleton<GlobaldataManager>.Instance.playerName != null)
        {
            userNameInput.text = Singleton<GlobaldataManager>.Instance.playerName;
        }
        // A loop count of -1 repeats the tween forever, scaling linearly between the current scale
        // and 1.2 times one, 0.3 s in each direction.
        startBtn.DOScale(Vector3.one * 1.2f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        SetBg();
    }

    void OnEnable()
    {

    }
    public void SetBg()
    {
        // The path is built from the level number, so level 3 loads BGTexture/3. If no texture
        // exists at that path, the background is set to null.
        Bg.texture = Resources.Load("BGTexture/" + Singleton<GlobaldataManager>.Instance.sceneLevel.ToString()) as Texture;
    }
    public void SetCoinTxt()
    {
        coinTxt.text = Singleton<GlobaldataManager>.Instance.GetCoinNum();
    }
    public void Input_End(string arg0)
    {
        userNameInput.contentType = InputField.ContentType.Standard;
        Debug.Log(userNameInput.text);
        // Longer names keep only their first six UTF-16 characters, so "abcdefgh" becomes
        // "abcdef".
        if (userNameInput.text.Length > 6)
        {
            userNameInput.text = userNameInput.text.Substring(0, 6);
        }
        MonoSingleton_OnlyGM<MyGameManager>.Instance.userName = userNameInput.text;
        Singleton<GlobaldataManager>.Instance.playerName = userNameInput.text;
    }

    public void ShowTipsPoints(Transform t,bool isShow)
    {
        // The child must be named exactly tipsPoint and sit directly under t. Otherwise Find
        // returns null and this line throws.
        t.Find("tipsPoint").gameObject.SetActive(isShow);
    }
}
