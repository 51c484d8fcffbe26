/*
 * Lets the player pick a scene level. OnEnable loads the stored sceneLevel, shows its details and
 * selects it in the scroll. SetText, which Leveltem also calls on selection, shows the name,
 * player count and star requirement, and it shows either the confirm or the unlock button.
 * Confirming loads that level's background and stores the choice.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LevelManager : UIModule
{

    public GameObject doneGo;
    public GameObject unDoGo;
    public Button confirmBtn;
    public Button upgradeBtn;
    public Text levelText;
    public Text infoText;

    public List<Transform> levelIconList;

    public ScrollTemplate scroll;

    private int _levelIndex;
    private bool _isLeft;
    private bool _isRight;

    private float _moveLength = 535f;
    private float _flipTime = 0.2f;
    private Vector2 _bigSize = new Vector2(1.2f, 1.2f);
    private float _speed = 1f;

    // Use this for initialization
    private void Start()
    {
        // Start runs after the first OnEnable, so _levelIndex already holds the stored sceneLevel
        // here.
        levelIconList[_levelIndex].localScale = _bigSize;
        confirmBtn.onClick.AddListener(_OnConfirmBtnClick);
        InitLevelItem();
    }

    private void OnEnable()
    {
        _levelIndex = GlobaldataManager.Instance.sceneLevel;
        GlobaldataManager.Instance.sceneLevel = _levelIndex;
        SetText(_levelIndex);
        scroll.SelectLevelItem(_levelIndex);
    }

    public void _OnConfirmBtnClick()
    {
        // Background textures use the 0-based index as their name, so level 0 loads BGTexture/0.
        MyGameManager.instance.mainMgr.Bg.texture = Resources.Load("BGTexture/" + _levelIndex.ToString()) as Texture;
        GlobaldataManager.Instance.sceneLevel = _levelIndex;
        Hide(); if (GlobaldataManager.Instance.isPlaySound)
        { SoundManager.Instance.PlayOtherSound(SoundManager.OtherSound.click); }
    }

    public void SetText(int level)
    {
        // A negative level only swaps the panels and returns, leaving _levelIndex and the texts
        // unchanged.
        if (level < 0)
        {
            doneGo.SetActive(false);
            unDoGo.SetActive(true);
            return;
        }

        doneGo.SetActive(true);
        unDoGo.SetActive(false);
        _levelIndex = level;
        levelText.text = (level + 1).ToString() + "级";
        infoText.text = Singleton<GetGameSceneCfg>.Instance.GetSceneName(level) + "-" +
            Singleton<GetGameSceneCfg>.Instance.GetPlayerNum(level).ToString() + "人局";

        upgradeBtn.GetComponentInChildren<Text>().text = "解锁地图：" + GlobaldataManager.Instance.starNum + "/" +
            Singleton<GetGameSceneCfg>.Instance.GetUnlockStarNum(level) + "星星";

        // Too few stars shows the unlock button in place of confirm; reaching the required count
        // exactly is enough.
        if (GlobaldataManager.Instance.starNum < Singleton<GetGameSceneCfg>.Instance.GetUnlockStarNum(level))
        {
            confirmBtn.gameObject.SetActive(false);
            upgradeBtn.gameObject.SetActive(true);
        }
        else
        {
            upgradeBtn.gameObject.SetActive(false);
            confirmBtn.gameObject.SetActive(true);
        }
    }

    public void InitLevelItem()
    {
        // Stops one short of the list's end, so the last icon's lock image is left as it is.
        for (int i = 0; i < levelIconList.Count - 1; i++)
        {
            if (GlobaldataManager.Instance.starNum < Singleton<GetGameSceneCfg>.Instance.GetUnlockStarNum(levelIconList[i].GetComponent<Leveltem>().level))
            {
                levelIconList[i].GetComponent<Leveltem>().ShowLockImg(true);
            }
            else
            {
                levelIconList[i].GetComponent<Leveltem>().ShowLockImg(false);
            }
        }

    }
}
