/*
 * Holds the scene-wide state of a round: mode, timer, rankings, the end of the game and the edge
 * markers for enemies off screen. Start sets up four rank slots and the inset screen edges, then
 * subscribes to EnemyManager so that each enemy spawn or collection rebuilds AllCarSt as the
 * player followed by every live enemy. FixedUpdate runs the countdown outside ThreeMinutes mode
 * and re-ranks AllCarSt by MaxLength each physics step, while Update places markers for off-screen
 * enemies. ShowResult ends the round once, stops EnemyManager and hands the final rank and stars
 * to UIManager; the timer, CheckGameEnd or ShowEnd can reach it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;

public enum GAMEMODE//游戏模式
{ 
    //时间模式
    ThreeMinutes,
    //不限制玩家数量，超过75s
    NoLimit
}

/// <summary>
/// 整个场景的通用属性操作
/// </summary>
public class Global : MonoSingleton_OnlyGM<Global>
{
    //整个游戏的模式
    //目前倒计时151模式，其他的不限制人数的模式在90s之后绝地求生
    public List<RankInfo> RankInfoLists = new List<RankInfo>();
   
    /// <summary>
    /// Countdown length in seconds, used only when GameModel is not ThreeMinutes.
    /// </summary>
    public int MaxTime = 90;

    private bool _isStart;//开始ing
    /// <summary>
    /// Subtracted from Time.timeSinceLevelLoad, so it has to be recorded on that same level-time
    /// clock.
    /// </summary>
    public float StartTime;//记录玩家开始的时间
    public CharacterStatus Player;//玩家角色
    public List<CharacterStatus> AllCarSt;//所有角色
    public RectTransform CanvasTrans;//画布

    private float innerMargin = 15f;//ui移动的区域
    /// <summary>
    /// Four segments in screen pixels, inset by innerMargin: the left, bottom, top and right edges.
    /// </summary>
    public List<Vector3[]> ScreenLineArray = new List<Vector3[]>();//一些U矩形的边线，ui移动的时候用来算小箭头的打印位置
    /// <summary>
    /// Canvas units per screen pixel; e.g. a canvas 1080 wide on a screen 2160 pixels wide gives
    /// 0.5.
    /// </summary>
    public float ScreenScalex = 1;//movemargi的布局方式来计算交点，所以要考虑ui大小的区域来设置
    public float ScreenScaley = 1;
    public bool NeedCheckGameEnd = true;//判断是否需要结束游戏,持续10秒钟，如果不是第一次的话，那么不结束，教学的时候会用到
    private bool _IsFirstGame;

    public float UseTime;
    /// <summary>
    /// Incremented by ShowResult when the player is dead at the end.
    /// </summary>
    public int DieTime;

    public Camera MainCamera;

    public bool UseReBirth = false;//是否复活

    /// <summary>
    /// 游戏模式
    /// </summary>
    public GAMEMODE GameModel = GAMEMODE.NoLimit;
    private void Start()
    {
        for (int i = 0; i < 4; i++)
        {
            // Four slots, matching CreateRankInfos, which fills at most four.
            RankInfoLists.Add(new RankInfo(0, 0, string.Empty, false, false));
        }
        MainCamera = Camera.main;
        ScreenScalex = CanvasTrans.rect.width / Screen.width;
        ScreenScaley = CanvasTrans.rect.height / Screen.height;
        ScreenLineArray.Add(new Vector3[] { new Vector3(innerMargin, innerMargin, 0), new Vector3(innerMargin, Screen.height - innerMargin, 0) });
        ScreenLineArray.Add(new Vector3[] { new Vector3(innerMargin, innerMargin, 0), new Vector3(Screen.width - innerMargin, innerMargin, 0) });
        ScreenLineArray.Add(new Vector3[] { new Vector3(innerMargin, Screen.height - innerMargin, 0), new Vector3(Screen.width - innerMargin, Screen.height - innerMargin, 0) });
        ScreenLineArray.Add(new Vector3[] { new Vector3(Screen.width - innerMargin, innerMargin, 0), new Vector3(Screen.width - innerMargin, Screen.height - innerMargin, 0) });
        //子元素里面的教学移动后，所有数据都改变了

        EnemyManager.instance.CreateEvent += EnemyCreate;
        // Subscribing here needs EnemyManager.instance to exist when this Start runs.
        EnemyManager.instance.CollectEvent += EnemyCollect;
    }

    public void EnemyCreate()
    {
        SetAllCar();
    }

    public void EnemyCollect()
    {
        SetAllCar();
    }

    /// <summary>
    /// 设置所有的角色
    /// </summary>
    public void SetAllCar()
    {
        // The player always comes first before sorting; enemies follow in AllEnemy order.
        AllCarSt.Clear();
        AllCarSt.Add(Player);
        var list = EnemyManager.instance.AllEnemy;
        for (int i = 0; i < list.Count; i++)
        {
            AllCarSt.Add(list[i]);
        }
    }


    public void StopGame(bool isStop)
    {
        // A timeScale of 0 also halts FixedUpdate and scaled-time waits such as ShowEndDelay.
        Time.timeScale = isStop ? 0 : 1;
    }


    public bool IsStart
    {
        get { return _isStart; }
        set { _isStart = value; }
    }
    /// <summary>
    /// 是否完成
    /// </summary>
    public bool IsEnd { get; set; }


    public void FixedUpdate()
    {
        if (IsStart && !IsEnd && NeedCheckGameEnd)
        {
            // Only recorded while the round is running.
            UseTime = Time.timeSinceLevelLoad;
            //当不是教学关的时候才会
            if (!_IsFirstGame)
            {
                //倒计时
                if(GameModel != GAMEMODE.ThreeMinutes)
                {
                    // Remaining time is MaxTime minus the time elapsed since StartTime; e.g. with
                    // MaxTime 90, StartTime 5 at level time 50 shows 45 s.
                    UIManager.instance.ShowLeftTime(MaxTime - (Time.timeSinceLevelLoad - StartTime), !Player.IsDie);
                    if (Time.timeSinceLevelLoad - StartTime >= MaxTime)
                    {
                        ShowResult();
                        return;
                    }
                }
                
            }
            // ThreeMinutes rounds have no timer here and end through CheckGameEnd instead; ranks
            // still refresh every step.
            SetRanks(true);
        }
    }

    public void SetCarNum()
    {
        // Alive cars out of all cars; e.g. MaxEnemy 19, ToTalLeft 12 and a living player show 13
        // of 20.
        UIManager.instance.SetEnemyNums(EnemyManager.instance.ToTalLeft + (Player.IsDie ? 0 : 1), EnemyManager.instance.MaxEnemy + 1);
    }

    /// <summary>
    /// 每帧检查排名
    /// </summary>
    public void SetRanks(bool createGameRankd = false)
    {
        // Sorts AllCarSt in place, so its order changes on each call; a car's rank is its position
        // plus one.
        OrderRank(AllCarSt);
        for (int i = 0; i < AllCarSt.Count; i++)
        {
            AllCarSt[i].Rank = i + 1;
        }

        if (createGameRankd)
        {
            CreateRankInfos(AllCarSt);
            UIManager.instance.SetRankInfos(RankInfoLists);
        }
    }

    /// <summary>
    /// 这个是用于实际生成的icon的地方，旧的
    /// </summary>
    /// <param name="array"></param>
    public void CreateRankInfos(List<CharacterStatus> array)
    {
        //每次都是拿到前面排序好的,清空
        for (int i = 0; i < RankInfoLists.Count; i++)
        {
            // Hides every slot first, so slots left unfilled this time stay hidden.
            RankInfoLists[i].isShow = false;
        }

        bool isRank = false;//本身
        int index = 0;//每次进行自增，代表前面有多少个人
        for(int i =0;i< RankInfoLists.Count;i++)
        {
            if (i >= array.Count)//超出
            {
                break;
            }
            CharacterStatus chst = array[i];
            // Slots 0 to 2 take the top three. At slot 3 the loop stops if the player was among
            // them; otherwise slot 3 shows the player with their real rank, e.g. rank 7.
            if(index>2 && isRank)//如果执行完了最后一个，那么末尾必然是本身
            {
                break;
            }
            else if (index == 3 && !isRank)
            {
                RankInfoLists[i].SetInfo(Player.Rank, Player.MaxLength, Player.PlayerName, true, true);
                break;//显示
            }
            
            if(chst == Player)
            {
                isRank = true;
            }
            RankInfoLists[i].SetInfo(chst.Rank, chst.MaxLength, chst.PlayerName, chst == Player, true);
            index++;//排名自增加，因为这个是从0开始的
        }
    }

    /// <summary>
    /// 集合排序（排除第一辆，因为是玩家车子）
    /// </summary>
    void OrderRank(List<CharacterStatus> array)
    {
        // Exchange sort, descending by MaxLength, over every entry including index 0; equal
        // lengths are not swapped.
        for (int i = 0; i < array.Count - 1; i++)
        {
            for (int j = i + 1; j < array.Count; j++)
            {
                if (array[i].MaxLength < array[j].MaxLength)
                {
                    CharacterStatus temp = array[i];
                    array[i] = array[j];
                    array[j] = temp;
                }
            }
        }
    }

    public void CheckGameEnd()
    {
        // NoLimit rounds end only through the timer in FixedUpdate.
        if (GameModel == GAMEMODE.NoLimit)
        {
            return;
        }
        //第一次接受到协程里面还有调用
        if (IsStart && NeedCheckGameEnd)
        {
            // Checks for exactly zero on the count that EnemyCrashObject lowers.
            if (EnemyManager.instance.ToTalLeft == 0)
            {
                ShowResult();
            }
        }
    }

    #region 摄像机跟踪小车并推算方位
    public void Update()
    {
        CheckAllDir();
    }
    /// <summary>
    /// 检查所有方位
    /// </summary>
    public void CheckAllDir()
    {
        //检查玩家和敌人的位置，往屏幕外面就往ui上放一个点，以此类推
        Vector3 PlayerScreenPoint = MainCamera.WorldToScreenPoint(Player.transform.position);
        for (int i = 0; i < EnemyManager.instance.AllEnemy.Count; i++)
        {
            CharacterStatus chstatus = EnemyManager.instance.AllEnemy[i];
            if (chstatus.IsDie == false)
            {
                Vector3 chScreenPoint = MainCamera.WorldToScreenPoint(chstatus.transform.position);
                //如果是外面的点
                if (IsOutSideWithUIPosition(chScreenPoint))
                {
                    //根据之前计算的四个点，来判断交点，如果相交则获取交点的屏幕坐标
                    for (int j = 0; j < ScreenLineArray.Count; j++)
                    {
                        // Intersects the player-to-enemy screen segment with each inset edge. A
                        // zero result counts as no crossing; otherwise the point is scaled into
                        // canvas units, and the first hit places the marker.
                        Vector3 dir = MathTool.GetIntersection(PlayerScreenPoint, chScreenPoint, ScreenLineArray[j][0], ScreenLineArray[j][1]);
                        dir.x *= ScreenScalex;
                        dir.y *= ScreenScaley;
                        if (dir != Vector3.zero)
                        {
                            chstatus.ShowMyUIPoint(true);
                            chstatus.SetMyPointInUISpace(dir);
                            break;
                        }
                    }
                }
                else
                {
                    if(IsFirstGame)
                    {
                        FirstGameGuid.instance.SeeEnemy();
                    }
                    chstatus.ShowMyUIPoint(false);
                }
            }
        }
    }

    public bool IsOutSideWithUIPosition(Vector3 UIpoint)
    {
        // Points lying exactly on the screen border count as inside.
        return UIpoint.x < 0 || UIpoint.x > Screen.width || UIpoint.y < 0 || UIpoint.y > Screen.height;
    }
    
    public bool IsOutSideWithWorldPosition(Vector3 WorldPosition)
    {
        return IsOutSideWithUIPosition(MainCamera.WorldToScreenPoint(WorldPosition));
    }
    #endregion
    public bool IsFirstGame { get { return _IsFirstGame; } set { _IsFirstGame = value; } }

    #region 显示结束界面
    public void ShowEnd(bool win = true, float time = 0, int lefEnemyNum = -1)
    {
        // A zero time ends the round at once; otherwise ShowEndDelay waits in scaled time.
        if (time == 0)
        {
            ShowResult(win, lefEnemyNum);
            return;
        }
        StartCoroutine(ShowEndDelay(win, time, lefEnemyNum));
    }

    public IEnumerator ShowEndDelay(bool win = true, float time = 0, int lefEnemyNum = -1)
    {
        yield return new WaitForSeconds(time);
        ShowResult(win, lefEnemyNum);
    }

    public void ShowResult(bool win = true, int lefEnemyNum = -1)
    {
        // Runs at most once per round, and never while end checks are switched off.
        if (IsEnd || !NeedCheckGameEnd)
        {
            return;
        }
        Player.StopAllCoroutines();
        DieTime += Player.IsDie ? 1 : 0;
        IsEnd = true;
        SetAllCar();
        SetRanks(false);

        // An explicit count of cars still left overrides the sorted rank; e.g. 4 left gives rank
        // 5.
        if (lefEnemyNum != -1)
        {
            Player.Rank = lefEnemyNum + 1;
        }
        // StopManager already cleans the enemies, so the CleanEnemy call that follows finds an
        // empty list.
        EnemyManager.instance.StopManager();
        EnemyManager.instance.CleanEnemy();//不然再清理
        Player.GetComponent<CharacterInputController>().enabled = false;
        // The result shown is a win only when the player ranks first.
        win = Player.Rank == 1;
        UIManager.instance.GameInfo.gameObject.SetActive(false);
        UIManager.instance.ShowResult(win, Player.MaxLength, Player.Rank, Player.KillNum,
            StarConfig.GetStar(EnemyManager.instance.MaxEnemy + 1, Player.Rank));
    }
    #endregion



}
