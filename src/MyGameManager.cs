/*
 * Holds the page managers, player root and network notice so other scripts can reach them through
 * the singleton instance. Awake picks the canvas scaling mode from the screen aspect. Start
 * briefly activates the platform manager, spawns the car and skin stored in global data, starts
 * background music when enabled and checks for a scene unlock. Cars come from pMgr's pools, with
 * carPrefabList and carPoolList matched by position.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class MyGameManager : MonoSingleton_OnlyGM<MyGameManager>
{
    public MatchPageManager mpMgr;
    public MainManager mainMgr;
    public DailyLoginManager dlMgr;
    public GarageManager gMgr;
    public LevelManager lMgr;
    public SettingManager sMgr;
    public TipsPageManager tpMgr;
    public PlatformManager pMgr;
    public Transform playerRoot;
    public NoNetTips noNetTips;
    public string userName;
    [SerializeField]
    private CanvasScaler _canvScale; //画布的CanvasScaler组件
    private Vector3 _playerPos = new Vector3(-0.03f,-0.5f,84.32293f);
    private Vector3 _playerAngel = new Vector3(28.6f,-137.16f,12);
    private Vector3 _playerScale = new Vector3(3, 3, 3);
    private void Awake()
    {
        // A 1080x1920 screen (0.5625) matches width with 0, and a wider 1440x1920 screen (0.75)
        // matches height with 1.
        if (((float)Screen.width / (float)Screen.height) > 9f / 16f)//实际屏幕宽高比大于参考宽高比
        {
            //设置CanvasScaler组件的相应参数
            _canvScale.matchWidthOrHeight = 1;
        }
        else
        {
            _canvScale.matchWidthOrHeight = 0;
        }
    }

    private void Start()
    {
        // Activating and then deactivating at once lets the object run its first activation
        // callbacks while it stays hidden.
        pMgr.gameObject.SetActive(true);
        pMgr.gameObject.SetActive(false);
        ChangePlayerCar(Singleton<GlobaldataManager>.Instance.curCarIndex,Singleton<GlobaldataManager>.Instance.curSkinIndex);
        if (Singleton<GlobaldataManager>.Instance.isPlayBGM)
            SoundManager.Instance.PlayBGSound(SoundManager.BGSound.bgm1);
        //一进游戏需要检测解锁新场景
        CheckUnlockNewScene();
    }

    //根据索引获取角色
    public Car GetCar(int cIndex, int sIndex)
    {
        // The pool at position i spawns the prefab at position i, so both lists must stay aligned.
        // Returns null when no entry matches both indices.
        for (int i = 0; i < pMgr.carPrefabList.Count; i++)
        {
            if (pMgr.carPrefabList[i].carIndex == cIndex && pMgr.carPrefabList[i].skinIndex == sIndex)
            {
                return pMgr.carPoolList[i].Spawn();
            }
        }
        Debug.Log("Can't Find This Car!Please Check the Parameter");
        return null;
    }
    
    //改变玩家角色
    public void ChangePlayerCar(int cIndex,int sIndex)
    {
        // The previous car goes back to the pool it came from, found by the same car and skin
        // match that GetCar uses.
        if(mainMgr.player!=null)
        {
            for (int i = 0; i < pMgr.carPrefabList.Count; i++)
            {
                //找到之前的角色,回收
                if (pMgr.carPrefabList[i].carIndex == mainMgr.player.carIndex && pMgr.carPrefabList[i].skinIndex==mainMgr.player.skinIndex)
                {
                    pMgr.carPoolList[i].Despawn(mainMgr.player);
                }
            }
        }

        mainMgr.player = GetCar(cIndex, sIndex);
        // Every child is moved to layer 0, the Default layer.
        foreach (var item in mainMgr.player.GetComponentsInChildren<Transform>())
        {
            item.gameObject.layer=0;
        }
        mainMgr.player.anim.speed = 1;
        mainMgr.player.transform.SetParent(playerRoot);
        mainMgr.player.transform.localPosition = _playerPos;
        mainMgr.player.transform.localEulerAngles = new Vector3(0,-90,0);
        mainMgr.player.transform.localScale = _playerScale;
        // Turning from -90 to -450 degrees is one full turn every 30 seconds at linear speed,
        // restarting without end.
        mainMgr.player.transform.DOLocalRotate(new Vector3(0, -450, 0), 30, RotateMode.FastBeyond360)
            .SetEase(Ease.Linear)
            .SetLoops(-1,LoopType.Restart);//局部转向
    }
    
    //检查是否解锁新场景
    public void CheckUnlockNewScene()
    {
        //3 代表场景总数量
        if (Singleton<GlobaldataManager>.Instance.maxSceneLevel >= 3)
        {
            return;
        }
        //获取当前解锁新的场景需要的星星数
        int neededStarCount = Singleton<GetGameSceneCfg>.Instance.GetUnlockStarNum(Singleton<GlobaldataManager>.Instance.maxSceneLevel+1);
        if (neededStarCount < 0)
        {
            return;
        }
            
        if (Singleton<GlobaldataManager>.Instance.starNum >= neededStarCount)
        {
            // Only one level unlocks per call, even when the stars would cover more. The player is
            // hidden while the unlock page shows.
            Singleton<GlobaldataManager>.Instance.maxSceneLevel++;
            mainMgr.ShowPlayer(false);
            tpMgr.ShowUnlockNewScene();
        }
    }

    public void ShowNoNetTips()
    {
        noNetTips.ShowNoNetTips();
    }
}
