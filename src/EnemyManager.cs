/*
 * Runs the enemy cars for a round. LoadData sizes the roster from the scene level, Start
 * pre-builds that many configured cars in the "Enemy" pool, and StartManager then spawns them on a
 * 1.5 s repeat whenever CreateEnemy's mode checks allow it. Live enemies are kept in AllEnemy, and
 * each spawn or collection raises CreateEvent or CollectEvent so Global can rebuild its car list.
 * Crash callbacks wired into each car send collisions through EnemyCrashObject, which scores
 * kills, counts down ToTalLeft and sends the car to Die or straight back to the pool. CollectEnemy
 * does the bookkeeping and asks Global whether the game has ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;


/// <summary>
/// EnemyControl
/// </summary>
public class EnemyManager : MonoSingleton_OnlyGM<EnemyManager> 
{
    /// <summary>
    /// Maps a scene level to the number of car slots, player included; LoadData subtracts one, so
    /// level 1 gives 19 enemies out of 20 cars. A level missing from this table makes the
    /// dictionary indexer in LoadData throw.
    /// </summary>
    public Dictionary<int, int> EnemyDic = new Dictionary<int, int>()
    {
       {0,15},
       {1,20},
       {2,25},
       {3,25}
    };

    public Transform PlayerTransForm;
    public GameObject[] EnemyPrefabs;
    public GameObject EnemyPrefab;
    public int MaxEnemy = 30;
    public int MaxLiveEnemy = 10;
    /// <summary>
    /// Enemies currently out of the pool: raised in CreateEnemy, lowered on each collection and
    /// reset to zero by CleanEnemy.
    /// </summary>
    public int EnemyTotalNum;
    /// <summary>
    /// Spawn budget for the ThreeMinutes mode; each spawn takes one and none are handed back, so a
    /// round there spawns at most MaxEnemy cars.
    /// </summary>
    public int LeftLivEnemy;


    private float MaxX;
    private float MaxZ;
    /// <summary>
    /// Margin kept from the edges of the 140 x 100 field when picking birth points.
    /// </summary>
    private float Inner=8;
    /// <summary>
    /// Skin indices 0 to 3 without the player's current one, so enemies are never given the
    /// player's skin; e.g. curSkinIndex 2 leaves {0, 1, 3}.
    /// </summary>
    private int[] CanUseSkinIndex;
    /// <summary>
    /// Minimum spawn distance from the player; GetBirthPoint compares it squared.
    /// </summary>
    private float BirthFarPlayer = 50;
 
    /// <summary>
    /// 随机名子按单例，使用这个整体计算
    /// </summary>
    public string[] AllNames;
    private int CurEnemyIndex;
    /// <summary>
    /// Cars still in the round apart from the player; each elimination in EnemyCrashObject removes
    /// one, and Global ends a ThreeMinutes game when it reaches 0.
    /// </summary>
    public int ToTalLeft;

    /// <summary>
    /// 敌人产生方式
    /// 1为随机产生，2为智能产生
    /// </summary>
    public int EnemyCreateType = 1;
    /// <summary>
    /// NoLimit-mode cap checked in CreateEnemy: a spawn is refused only when AllEnemy.Count exceeds
    /// it, so 5 allows up to 6 live enemies.
    /// </summary>
    public int NoLimitNum = 5;
    private WaitForSeconds Watie3Seconds = new WaitForSeconds(3.5f);
    //CD事件
    public event EnemyCDEvent CreateEvent;
    public event EnemyCDEvent CollectEvent;

    public List<CharacterStatus> AllEnemy = new List<CharacterStatus>();



    /// <summary>
    /// 在加载数据的时候执行
    /// </summary>
    public void LoadData()
    {
        // Start reads MaxEnemy for the names and the pool size, so this has to run before Start
        // for the level's count to apply there.
        MaxEnemy = EnemyDic[Singleton<GlobaldataManager>.Instance.sceneLevel]-1;
        ToTalLeft = MaxEnemy; //因为玩家是有自己的序号的，所以总敌人数要减去1
        MaxLiveEnemy = MaxEnemy; //性能可能带不动
        LeftLivEnemy = MaxEnemy;
    }

    private void Start()
    {
        MaxX = 140;
        MaxZ = 100;
        // One name more than there are enemies; InitEnemys only uses indices 0 to MaxEnemy - 1.
        AllNames = Singleton<GetAINameCfg>.Instance.GetNames(MaxEnemy + 1).ToArray();
        List<int> canuselist = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            if (i != Singleton<GlobaldataManager>.Instance.curSkinIndex)
            {
                canuselist.Add(i);
            }
        }
        CanUseSkinIndex = canuselist.ToArray();
        
        InitEnemys();
        
    }

    /// <summary>
    /// 初始化小车
    /// </summary>
    void InitEnemys()
    {
        // Cars are held here and only returned to the pool after the loop, leaving MaxEnemy
        // prepared cars in the "Enemy" pool for CreateEnemy to reuse.
        GameObject[] obj = new GameObject[MaxEnemy];
        for (int i = 0; i < MaxEnemy; i++)
        {
            GameObject go = GameObjectPool.instance.CreateObject("Enemy", EnemyPrefab, Vector3.zero, Quaternion.Euler(0, Random.Range(-180, 180), 0));
            var chst = go.GetComponent<CharacterStatus>();
            int col = Random.Range(0, ResourceManager.instance.CarModels.Count);
            // Model indices 2 and 5 are rerolled into 7 to 11, because the int overload excludes
            // 12.
            if (col==2||col==5)
            {
                col = Random.Range(7,12);
            }
            chst.SetCarSkinState(col, CanUseSkinIndex[Random.Range(0, CanUseSkinIndex.Length)]);
            chst.ResetStatus();
            chst.SetName(AllNames[i]);
            chst.UIFollow.ShowMyUIObj(false);
            chst.SetMyUIPoint(ResourceManager.instance.GetSkinColor(chst.SkinIndex));
            chst.ShowMyUIPoint(false);
            chst.StopFSM();

            // Callbacks are wired once for each pooled car, which routes its death and its
            // collisions back to this manager.
            chst.ChEvent.DieCompeleteEvent = DieCompelete;
            chst.ChEvent.DieEndEvent = DieEnd;
            go.GetComponent<EnemyCrash>().CrashCall = EnemyCrashObject;

            obj[i] = go;
        }
        //回收所有的栏位
        for (int i = 0; i < obj.Length; i++)
        {
            GameObjectPool.instance.CollectObject(obj[i]);
        }
    }

    /// <summary>
    /// 产生多少个object
    /// </summary>
    /// <param name="cnum"></param>
    public void CreateEnemyWithNums(int cnum)
    {

        for (int i = 0; i < cnum; i++)
        {
            CreateEnemy();
        }
    }

    /// <summary>
    /// 初始化多少个产生，每隔多长时间
    /// </summary>
    public void StartManager(bool init = false, int initnum = 10)
    {
        // With init, initnum cars appear at once, and CurEnemyIndex restarts at 0 after them.
        if (init)
        {
            CreateEnemyWithNums(initnum);
            CurEnemyIndex = 0;
        }
        // First timed spawn comes after 2 s, then one every 1.5 s until StopManager cancels it;
        // CreateEnemy's checks decide whether a tick actually spawns.
        InvokeRepeating("CreateEnemy", 2f, 1.5f);

    }

    public void CleanEnemy()
    {
        // Pools each car directly, without raising CollectEvent or calling CheckGameEnd, so
        // listeners are not told about these removals.
        foreach (var ch in AllEnemy)
        {
            ch.Die();
            ch.ResetStatus();
            GameObjectPool.instance.CollectObject(ch.gameObject);
        }
        this.AllEnemy.Clear();
        //工作的时候才回收
        EnemyTotalNum = 0;
    }

    public void StopManager()
    {
        CancelInvoke("CreateEnemy");
        // Pending delayed collections are dropped: CleanEnemy pools those cars itself.
        StopAllCoroutines();
        CleanEnemy();
    }



    /// <summary>
    /// 产生敌人
    /// </summary>
    public void CreateEnemy()
    {
        // 合法性检查
        if (Global.instance.GameModel == GAMEMODE.ThreeMinutes)
        {
            // Refused when live enemies exceed MaxLiveEnemy or when the round's spawn budget is
            // used up.
            if (EnemyTotalNum > MaxLiveEnemy || LeftLivEnemy <= 0)
            {
                return;
            }
            LeftLivEnemy--;
        }
        else
        {
            if (AllEnemy.Count > NoLimitNum)
            {
                return;
            }
        }
        
        //合法性检查
        EnemyTotalNum++;
        Vector3 birthpoint = GetBirthPoint();
        // Taken from the pool inactive, so the reset, the FSM start and list registration all
        // happen before the car's components are enabled at the end.
        GameObject go = GameObjectPool.instance.CreateObjectWithNoActivity("Enemy", EnemyPrefab, birthpoint, Quaternion.Euler(0, Random.Range(-179, 180), 0));
        var chst = go.GetComponent<CharacterStatus>();
        chst.ChMotor.ShowSpeedUpFx(false);
        chst.ResetStatus();
        chst.UIFollow.ShowMyUIObj(true);
        
        chst.StartFSM();
        chst.StartStatus();
        
        CurEnemyIndex++;
        AllEnemy.Add(chst);
        // Raised after the car joins AllEnemy so that the car list Global rebuilds includes it.
        if (CreateEvent != null)
        {
            CreateEvent();
        }
        // Activated last, so code that runs on enable sees a fully set-up car.
        go.SetActive(true);
    }

    /// <summary>
    /// 这里应该不会死循环，应该大概率会找到
    /// </summary>
    public Vector3 GetBirthPoint()
    {
       // Random point inside the margin: x from 8 to 132 and z from 8 to 92.
       Vector3 birthpoint = new Vector3(Random.Range(Inner, MaxX - Inner), 0, Random.Range(Inner, MaxZ - Inner));
        if (Vector3.SqrMagnitude(birthpoint - PlayerTransForm.position) >= BirthFarPlayer * BirthFarPlayer)
        {
            return birthpoint;
        }
        else
        {
            // Otherwise tries eight directions 45 degrees apart, all turned by one random offset,
            // each exactly 50 units from the player. The first inside the margin is used; if none
            // fits, the close random point is returned, so the search ends after at most eight
            // tries.
            float angle = Random.Range(0, 360);
        for (int i = 0; i < 360; i += 45)
        {
            var pos = PlayerTransForm.position + Quaternion.AngleAxis(i, Vector3.up) * Quaternion.AngleAxis(angle, Vector3.up) * Vector3.forward * BirthFarPlayer;
            if (pos.x > Inner && pos.x < MaxX - Inner && pos.z < MaxZ - Inner && pos.z > Inner)
            {
                return pos;
            }
        }
        //在新的创建点创建
        return birthpoint;
        }
    }





    public void CollectEnemy(GameObject Enemy,float time = 0)
    {
        // A non-zero time defers all the bookkeeping to CollectDelay; until then the car stays
        // counted and listed.
        if (time != 0)
        {
            StartCoroutine(CollectDelay(Enemy,time));
            return;
        }
        GameObjectPool.instance.CollectObject(Enemy);
        EnemyTotalNum--;
        //这里要额外的删除
        AllEnemy.Remove(Enemy.GetComponent<CharacterStatus>());
        // Removal comes before the event so the list Global rebuilds no longer holds this car.
        if (CollectEvent != null)
        {
            CollectEvent();
        }
        Global.instance.CheckGameEnd();
    }

    public IEnumerator CollectDelay(GameObject Enemy, float time)
    {
        // Waits on the cached 3.5 s instruction, the same delay DieEnd asks for; StopManager's
        // StopAllCoroutines drops waits still pending.
        yield return Watie3Seconds;
        GameObjectPool.instance.CollectObject(Enemy);
        EnemyTotalNum--;
        //这里要额外的删除
        AllEnemy.Remove(Enemy.GetComponent<CharacterStatus>());
        if (CollectEvent != null)
        {
            CollectEvent();
        }
        Global.instance.CheckGameEnd();
    }

    public void DieEnd(CharacterStatus chStatus, Transform modeltarget)
    {
        // Plays the death effect at the model's position, then resets the car, shows it exploding
        // and pools it 3.5 s later.
        EffectManager.instance.CreateDieEffect(modeltarget.position, chStatus.transform.rotation);
        chStatus.ResetStatus();
        chStatus.ShowBoom(true);
        CollectEnemy(chStatus.gameObject, 3.5f);
    }

    public void DieCompelete(CharacterStatus chStatus, Transform modeltarget)
    {
    }

    /// <summary>
    /// 敌人碰撞物体后
    /// ps：这里应ai的物体碰到了玩家，所以玩家算ai的杀敌数
    /// </summary>
    /// <param name="enemySt"></param>
    /// <param name="crashTarget"></param>
    public void EnemyCrashObject(CharacterStatus enemySt, Transform crashTarget)
    {

        // A car that is already dying ignores further collisions, so one death is not counted
        // twice.
        if (enemySt.IsDie)
        {
            return;
        }
        #region 条件检查
        switch (crashTarget.tag)
        {
            case "Player":
            case "Enemy":
                if (Global.instance.IsFirstGame)
                {
                    if (crashTarget.CompareTag("Player"))
                    {
                        FirstGameGuid.instance.EndKillEnemey();
                    }
                }

                // A car under the god buff survives the hit, and nothing is counted.
                if (enemySt.GetComponent<CharacterBuff>().IsInGod)
                    return;

                //有人撞它，这里加kill数
                PathPoint pathpoint = crashTarget.GetComponent<PathPoint>();
                // Hitting a tail piece credits the kill to the car that owns that tail.
                if (pathpoint != null)
                {
                    //尾巴上的部分，使用关联者的方法
                    pathpoint.Owner.GetComponent<CharacterStatus>().KillNum++;
                    UIManager.instance.ShowKill(pathpoint.Owner.GetComponent<CharacterStatus>().PlayerName, enemySt.PlayerName);
                }
                else
                {
                    if (crashTarget.CompareTag("Player"))
                    {
                        CharacterStatus playerSt = crashTarget.GetComponent<CharacterStatus>();
                        // Ramming a player who is respawning leaves both cars untouched.
                        if (playerSt.InReBirth)
                        {
                            return;
                        }
                        playerSt.KillNum++;
                        UIManager.instance.ShowKill(playerSt.PlayerName, enemySt.PlayerName);
                    }
                }
                //玩家车辆被撞的震动
                if (crashTarget.CompareTag("Player") && Singleton<GlobaldataManager>.Instance.isVibrate)
                {
                    MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.Failure);
                }

                //共有的东西，但是ai是跟玩家的技能，所以进行判断分开处理

                ToTalLeft -= 1;
                // Refreshes the alive-car counter from the lowered ToTalLeft.
                Global.instance.SetCarNum();
                //生成碎片
                enemySt.CreateParts();
                //关闭AI
                enemySt.StopFSM();
                enemySt.CleanMySelf(true);//这里从此函数里面拿到剩余数量
                enemySt.ShowMyUIPoint(false);
                // On-screen cars go through Die so the death can be seen; off-screen cars are
                // pooled at once.
                if (!Global.instance.IsOutSideWithWorldPosition(enemySt.transform.position))
                {
                    enemySt.Die();
                }
                else
                {
                    CollectEnemy(enemySt.gameObject);
                }
                break;
            case "Border":
                // The effect is only spawned when it would be visible, but the car is always
                // pooled immediately.
                if (!Global.instance.IsOutSideWithWorldPosition(enemySt.transform.position))
                {
                    EffectManager.instance.CreateDieEffect(enemySt.transform.position, enemySt.transform.rotation);
                }
                ToTalLeft -= 1;
                Global.instance.SetCarNum();
                enemySt.CreateParts();
                enemySt.CleanMySelf(true);
                enemySt.ResetStatus();
                enemySt.ShowMyUIPoint(false);
                CollectEnemy(enemySt.gameObject);
                break;
            #endregion
            #region 道具
            case "Item":
                // Eaten items are only hidden, since CollectItem runs without create, so they do
                // not respawn; the effect's rotation comes from this manager's transform.
                EffectManager.instance.CreateCrashEffect(crashTarget.position, transform.rotation);
                enemySt.CollectLenght(crashTarget.GetComponent<Item>().GivenLength, false);
                ItemManager.instance.CollectItem(crashTarget.gameObject);
                break;
            case "Part":
                enemySt.CollectLenght(crashTarget.GetComponent<Item>().GivenLength, false);
                // The part's CreatWhenBeEat flag decides between respawning it and returning it to
                // the pool.
                ItemManager.instance.CollectPart(crashTarget.gameObject, crashTarget.GetComponent<Item>().CreatWhenBeEat);
                break;
            case "Buff":
                // The buff is applied, then CollectBuff respawns the pickup elsewhere after 0.5 s.
                enemySt.GetComponent<CharacterBuff>().EffectBuff(crashTarget.GetComponent<Buff>(), false);
                ItemManager.instance.CollectBuff(crashTarget.gameObject);
                break;
            #endregion


        }
    }
}
