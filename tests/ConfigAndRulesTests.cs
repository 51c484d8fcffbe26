/*
 * Checks the game's rule code directly, without loading a scene. Tests read the config singletons,
 * GlobaldataManager over PlayerPrefs, and the number and geometry helpers. Others build
 * GameObjects with BaseFSM, Scheduler, GameObjectPool or ComponentPool and move time forward
 * through StandInPlayer. Tests that touch frames or singletons call StandInPlayer.Reset first, and
 * the saved-data tests clear PlayerPrefs through FreshData, so those tests start from an empty
 * world or save. The expected values are the tables' own numbers, so a change to a config row
 * fails here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI.FSM;
using UnityEngine;
using Util;
using Xunit;

// Rules the jobs rest on, through the real code: config tables, saved data, numbers, the AI state
// machine, the scheduler and the pools.
public class ConfigAndRulesTests
{
    // ---- config tables (src/Resources/Config) ----

    [Theory]
    [InlineData(0, 0, 15, "地图1")]
    [InlineData(1, 10, 20, "地图2")]
    [InlineData(2, 20, 25, "地图3")]
    public void GameSceneConfigGivesEachMapsStarsPlayersAndName(int index, int stars, int players, string name)
    {
        // Resets StandInPlayer's world, because the last assertion adds an EnemyManager GameObject
        // to it.
        StandInPlayer.Reset();
        var cfg = Singleton<GetGameSceneCfg>.Instance;
        Assert.Equal(stars, cfg.GetUnlockStarNum(index));
        Assert.Equal(players, cfg.GetPlayerNum(index));
        Assert.Equal(name, cfg.GetSceneName(index));
        // The player count must match EnemyManager's table for that map, or the match and the
        // map picker disagree.
        Assert.Equal(players, new GameObject("EnemyManager").AddComponent<EnemyManager>().EnemyDic[index]);
    }

    [Fact]
    public void ConfigLookupsPastTheTableGiveTheirSentinels()
    {
        // MyGameManager.CheckUnlockNewScene stops on -1 after the last map.
        Assert.Equal(-1, Singleton<GetGameSceneCfg>.Instance.GetUnlockStarNum(3));
        // Past the last row the coin, prize and AI-config lookups give 0 and the name lookup gives
        // null, rather than throwing. The car tables run over levels 0 to 39, as the next test
        // shows.
        Assert.Equal(0, Singleton<GetSettlementCoinCfg>.Instance.GetCoinNum(40));
        Assert.Equal(0, Singleton<GetComposeCarPrizeCfg>.Instance.GetPrize(41));
        Assert.Null(Singleton<GetAINameCfg>.Instance.GetName(1000));
        Assert.Equal(0, Singleton<GetAIConfig>.Instance.GetConfig("NoSuchSetting"));
    }

    [Fact]
    public void CarTablesCoverEveryLevelAndRise()
    {
        // Level 0 must be affordable with the 500 coins a new player has.
        Assert.True(Singleton<GetCarPriceCfg>.Instance.GetPrice(0) < 500);
        // Each of the 40 levels needs a row in every car table. The level > 0 branch checks that
        // profit and price strictly rise, for example level 1 against level 0.
        for (int level = 0; level < 40; level++)
        {
            float e = Singleton<GetCarPriceCfg>.Instance.GetExponential(level);
            Assert.InRange(e, 1.1f, 1.2f);
            // The merge prize is looked up by its 1-based level field, not by row.
            Assert.True(Singleton<GetComposeCarPrizeCfg>.Instance.GetPrize(level + 1) > 0);
            Assert.True(Singleton<GetSettlementCoinCfg>.Instance.GetCoinNum(level) > 0);
            Assert.True(Singleton<GetShowCarProfitCfg>.Instance.GetShowNum(level) > 0);
            if (level > 0)
            {
                Assert.True(Singleton<GetCarProfitCfg>.Instance.GetProfit(level) > Singleton<GetCarProfitCfg>.Instance.GetProfit(level - 1));
                Assert.True(Singleton<GetCarPriceCfg>.Instance.GetPrice(level) > Singleton<GetCarPriceCfg>.Instance.GetPrice(level - 1));
            }
        }
    }

    [Theory]
    [InlineData("RoundInner", 12)]
    [InlineData("RoundMiddle", 18)]
    [InlineData("RoundOut", 25)]
    [InlineData("HideDistance", 10)]
    [InlineData("HideAngle", 20)]
    [InlineData("AttackInterval", 2)]
    [InlineData("AttackDistance", 20)]
    [InlineData("AttackPlayerDis", 5)]
    public void AIConfigHoldsTheFieldDefaults(string name, float value)
    {
        // Exact float equality holds because every expected value is a whole number.
        // ReasonChangesStateOnlyWhenATriggerFires relies on the HideDistance of 10 checked here.
        Assert.Equal(value, Singleton<GetAIConfig>.Instance.GetConfig(name));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(5)]
    [InlineData(31)]
    public void GetNamesDrawsDistinctNames(int number)
    {
        // Zero is a valid request and must give an empty list, not null. 31 is the largest number
        // EnemyManager asks for.
        List<string> names = Singleton<GetAINameCfg>.Instance.GetNames(number);
        Assert.Equal(number, names.Count);
        Assert.Equal(number, names.Distinct().Count());
        Assert.DoesNotContain(null, names);
    }

    [Fact]
    public void GetNamesRefusesMoreThanTheTableHolds()
    {
        var cfg = Singleton<GetAINameCfg>.Instance;
        // EnemyManager.Start asks for MaxEnemy + 1 = 31 before LoadData runs.
        Assert.True(cfg.GetAllNameNumber() >= 31);
        // One more than the table holds is refused with null, instead of a short list or one with
        // repeated names.
        Assert.Null(cfg.GetNames(cfg.GetAllNameNumber() + 1));
    }

    // ---- saved data (GlobaldataManager) ----

    static GlobaldataManager FreshData()
    {
        // Deleting every key first makes each getter take its first-read path, which writes its
        // default back.
        PlayerPrefs.DeleteAll();
        return new GlobaldataManager();
    }

    [Fact]
    public void FirstReadsGiveTheDefaultsAndSaveThem()
    {
        var data = FreshData();
        // Coins are kept as a decimal string, so values past int range survive; see
        // CoinsAddAndSubtractAsWholeNumbers.
        Assert.Equal("500", data.coinNum);
        Assert.True(data.isNewPlayer);
        Assert.True(data.isFirstUseSpeedUp);
        Assert.True(data.isPlayBGM && data.isPlaySound && data.isVibrate);
        Assert.Equal(1, data.curCarIndex);
        Assert.Equal(0, data.level);
        Assert.Null(data.lastSpeedUpBeginTime);
        Assert.Equal(40, data.buyTime.Count);
        // Seat 17 is the last of the 18 garage seats, and an empty seat reads "0,0,0".
        Assert.Equal("0,0,0", data.userCarPosInfo[17]);
        Assert.True(PlayerPrefs.HasKey("CoinNum") && PlayerPrefs.HasKey("isNewPlayer"));
        // The default name is shown but not saved.
        Assert.Equal("篮翔小司机", data.playerName);
        Assert.False(PlayerPrefs.HasKey("PlayerName"));
        // isFirstOpen answers 1 once, then the saved 0.
        Assert.Equal(1, data.isFirstOpen);
        Assert.Equal(0, data.isFirstOpen);
    }

    [Fact]
    public void InvertedFlagsAreStoredInverted()
    {
        var data = FreshData();
        data.isNewPlayer = false;
        // Setting isNewPlayer to false stores 1: the saved int is the opposite of the property.
        Assert.Equal(1, PlayerPrefs.GetInt("isNewPlayer"));
        Assert.False(new GlobaldataManager().isNewPlayer);
        data.isFirstUseSpeedUp = false;
        Assert.False(new GlobaldataManager().isFirstUseSpeedUp);
    }

    [Theory]
    [InlineData("500", 250, 0, "750")]
    [InlineData("500", 0, 600, "-100")]
    [InlineData("abc", 5, 0, "5")]
    [InlineData("9000000000000000000", 0, 1, "8999999999999999999")]
    public void CoinsAddAndSubtractAsWholeNumbers(string stored, long add, long sub, string expected)
    {
        // The rows trace as follows. 500 + 250 = 750. 500 - 600 = -100, because coins are not
        // floored at zero. "abc" counts as 0, so 0 + 5 = 5. 9000000000000000000 - 1 stays exact
        // because it is below long.MaxValue, about 9.22e18.
        var data = FreshData();
        data.coinNum = stored;
        data.AddCoin(add);
        data.SubCoin(sub);
        Assert.Equal(expected, data.coinNum);
        // A second manager reads PlayerPrefs again, so this proves the result was saved, not only
        // held in memory.
        Assert.Equal(expected, new GlobaldataManager().coinNum);
    }

    [Fact]
    public void InitResetsTheSignInOnlyOnTheFirstOpen()
    {
        var data = FreshData();
        data.loginDay = 3;
        // On a fresh save isFirstOpen is still 1, so Init clears loginDay from 3 to 0 and records
        // the sign-in day. The second manager's Init runs after isFirstOpen has turned 0, so it
        // leaves loginDay at 2.
        data.Init();
        Assert.Equal(0, data.loginDay);
        Assert.Equal("4/8/2020", data.lastLoginDay);
        data.loginDay = 2;
        new GlobaldataManager().Init();
        Assert.Equal(2, data.loginDay);
    }

    // ---- numbers ----

    [Theory]
    [InlineData("999", "999")]
    [InlineData("1234567", "1.23M")]
    [InlineData("98765432109", "98.76B")]
    [InlineData("1000000000000000000", "1.00ab")]
    [InlineData("-1234", "-1.23K")]
    public void ExchangeNumberShortensLongNumbers(string num, string shown)
    {
        // Extra decimals are cut, not rounded: 98765432109 is 98.765... billion and shows as
        // 98.76B. Numbers below 1000 are shown as they are, and -1234 keeps its sign.
        Assert.Equal(shown, ExchangeNumber.GetCoinNum(num));
    }

    [Theory]
    [InlineData(15, 1, 5)]
    [InlineData(15, 15, 1)]
    [InlineData(25, 10, 4)]
    [InlineData(25, 11, 3)]
    [InlineData(15, 16, 0)]
    [InlineData(30, 1, 0)]
    public void StarsFollowRankAndCarCount(int cars, int rank, int stars)
    {
        // Twice: every match scene loads it again.
        StarConfig.LoadConfig();
        StarConfig.LoadConfig();
        // The rows trace the table. In a 15-car match rank 1 gets 5 stars and rank 15 gets 1. In a
        // 25-car match rank 10 gets 4 but rank 11 gets 3. A rank past the car count, or a car
        // count with no row such as 30, gets 0.
        Assert.Equal(stars, StarConfig.GetStar(cars, rank));
    }

    [Theory]
    [InlineData(0, 0, 10, 10, 0, 10, 10, 0, 5, 5)]
    [InlineData(540, 960, -500, 960, 15, 15, 15, 1905, 15, 960)]
    [InlineData(0, 0, 10, 0, 0, 1, 10, 1, 0, 0)]
    [InlineData(0, 0, 4, 4, 0, 10, 10, 0, 0, 0)]
    public void GetIntersectionFindsWhereSegmentsCross(float ax1, float ay1, float ax2, float ay2,
        float bx1, float by1, float bx2, float by2, float x, float y)
    {
        // The diagonals of a 10 x 10 square meet at (5, 5). A horizontal segment at y 960 and a
        // vertical one at x 15 meet at (15, 960). Parallel segments give the zero vector. So do
        // segments whose lines would meet at (5, 5) when one segment stops at (4, 4).
        Vector3 p = MathTool.GetIntersection(new Vector3(ax1, ay1, 0), new Vector3(ax2, ay2, 0), new Vector3(bx1, by1, 0), new Vector3(bx2, by2, 0));
        Assert.Equal(x, p.x, 3);
        Assert.Equal(y, p.y, 3);
        Assert.Equal(0, p.z);
    }

    // ---- AI state machine ----

    static BaseFSM NewFsm()
    {
        StandInPlayer.Reset();
        new GameObject("Player");
        var go = new GameObject("AI");
        go.transform.position = new Vector3(10, 0, 10);
        var fsm = go.AddComponent<BaseFSM>();
        // Start by hand, without frames: it builds the states and enters the default one.
        fsm.Start();
        return fsm;
    }

    [Fact]
    public void TriggersMoveTheStateAlongTheGraph()
    {
        BaseFSM fsm = NewFsm();
        Assert.Equal(FSMStateID.Patrolling, fsm.currentSateId);
        // Patrolling has no LessPart way out.
        fsm.ChangeActiveState(FSMTriggerID.LessPart);
        Assert.Equal(FSMStateID.Patrolling, fsm.currentSateId);
        // The graph traced: Patrolling goes to Attacking on SawPlayer, Attacking goes to Hide on
        // SawBorder, and Hide goes to Patrolling on FarEnough. Hide ignores SawPlayer, and any
        // trigger with no edge from the current state leaves the state unchanged.
        fsm.ChangeActiveState(FSMTriggerID.SawPlayer);
        Assert.Equal(FSMStateID.Attacking, fsm.currentSateId);
        fsm.ChangeActiveState(FSMTriggerID.SawBorder);
        Assert.Equal(FSMStateID.Hide, fsm.currentSateId);
        fsm.ChangeActiveState(FSMTriggerID.SawPlayer);
        Assert.Equal(FSMStateID.Hide, fsm.currentSateId);
        fsm.ChangeActiveState(FSMTriggerID.FarEnough);
        Assert.Equal(FSMStateID.Patrolling, fsm.currentSateId);
    }

    [Fact]
    public void ReasonChangesStateOnlyWhenATriggerFires()
    {
        BaseFSM fsm = NewFsm();
        fsm.ChangeActiveState(FSMTriggerID.SawBorder);
        var hide = new HideState();
        hide.AddTrigger(FSMTriggerID.FarEnough, FSMStateID.Patrolling);
        // AddTrigger creates the trigger object itself: FarEnough maps to a FarEnoughTrigger, and
        // a trigger id with no edge gives FSMStateID.None.
        var far = Assert.IsType<FarEnoughTrigger>(Assert.Single(hide.triggers));
        Assert.Equal(FSMStateID.Patrolling, hide.GetOutPutState(FSMTriggerID.FarEnough));
        Assert.Equal(FSMStateID.None, hide.GetOutPutState(FSMTriggerID.SawPart));

        // HideDistance comes from AIConfig (10).
        far.NowTotalDistance = 9;
        // 9 is below the HideDistance of 10, so no trigger fires and Reason leaves the machine in
        // Hide.
        hide.Reason(fsm);
        Assert.Equal(FSMStateID.Hide, fsm.currentSateId);
        // 11 passes 10, so FarEnough fires and Reason moves the machine along its edge to
        // Patrolling.
        far.NowTotalDistance = 11;
        hide.Reason(fsm);
        Assert.Equal(FSMStateID.Patrolling, fsm.currentSateId);
    }

    // ---- scheduler ----

    class Counter
    {
        public int n;
        public void Tick() { n++; }
    }

    [Fact]
    public void SchedulerRepeatsRunsOnceAndUnschedulesByMethod()
    {
        StandInPlayer.Reset();
        var repeat = new Counter();
        var once = new Counter();
        // Timeline: nothing has run by 0.4 s. The once-call fires at 0.5 s, and the repeating call
        // fires at 1, 2 and 3 s, so it has 3 runs by 3.5 s in total.
        Scheduler.Instance.Run(repeat.Tick, 1, 1);
        Scheduler.Instance.RunOnce(once.Tick, 0.5f, false);
        StandInPlayer.Run(0.4f);
        Assert.Equal(0, repeat.n + once.n);
        StandInPlayer.Run(3.1f);
        Assert.Equal(3, repeat.n);
        Assert.Equal(1, once.n);
        // A new delegate of the same method removes it, as the game's calls do.
        Scheduler.Instance.Unschedule(repeat.Tick);
        // Two more seconds add no runs, so the count stays at 3.
        StandInPlayer.Run(2);
        Assert.Equal(3, repeat.n);
    }

    [Fact]
    public void SchedulerWithoutDelayStartsAtOnceAndUnscheduleAllStopsEverything()
    {
        StandInPlayer.Reset();
        var a = new Counter();
        var b = new Counter();
        // With no delay the first run happens on the very next frame and then every second, giving
        // 2 runs by 1.5 s. RunOnce with 1 has fired once by then.
        MonoSingleton<Scheduler>.Instance.Run(a.Tick, interval: 1);
        Scheduler.Instance.RunOnce(b.Tick, 1);
        StandInPlayer.Frame();
        Assert.Equal(1, a.n);
        StandInPlayer.Run(1.5f);
        Assert.Equal(2, a.n);
        Assert.Equal(1, b.n);
        Scheduler.Instance.Run(b.Tick, 0.5f, 0.5f);
        // UnscheduleAll also drops the b call added just before, ahead of its first run, so
        // neither counter moves in the next 3 s.
        Scheduler.Instance.UnscheduleAll();
        StandInPlayer.Run(3);
        Assert.Equal(2, a.n);
        Assert.Equal(1, b.n);
    }

    // ---- pools ----

    [Fact]
    public void GameObjectPoolReusesCollectedObjectsByKey()
    {
        StandInPlayer.Reset();
        new GameObject("GameObjectPool").AddComponent<GameObjectPool>();
        var pool = GameObjectPool.instance;
        var prefab = new GameObject("Part");

        GameObject a = pool.CreateObject("Part", prefab, new Vector3(1, 0, 2), Quaternion.identity);
        Assert.True(a.activeSelf);
        Assert.Equal(2, a.transform.position.z);
        // Collecting the same object twice must not queue it twice: the second Part request below
        // gets a new object.
        pool.CollectObject(a);
        pool.CollectObject(a);
        Assert.False(a.activeSelf);

        // Other keys never get it; its own key gets it once, placed anew.
        GameObject other = pool.CreateObject("Item", prefab, Vector3.zero, Quaternion.identity);
        Assert.NotSame(a, other);
        GameObject b = pool.CreateObject("Part", prefab, new Vector3(5, 0, 6), Quaternion.identity);
        Assert.Same(a, b);
        Assert.True(b.activeSelf);
        Assert.Equal(5, b.transform.position.x);
        Assert.NotSame(a, pool.CreateObject("Part", prefab, Vector3.zero, Quaternion.identity));

        // CreateObjectWithNoActivity returns an inactive object and leaves activation to the
        // caller.
        GameObject c = pool.CreateObjectWithNoActivity("Enemy", prefab, Vector3.zero, Quaternion.identity);
        Assert.False(c.activeSelf);
    }

    [Fact]
    public void GameObjectPoolCollectsAfterTheDelay()
    {
        StandInPlayer.Reset();
        new GameObject("GameObjectPool").AddComponent<GameObjectPool>();
        var prefab = new GameObject("Fx");
        GameObject fx = GameObjectPool.instance.CreateObject("Fx", prefab, Vector3.zero, Quaternion.identity);
        // A delayed collect leaves the object active at 0.5 s and inactive by 1.5 s, and it is
        // then reused for the same key.
        GameObjectPool.instance.CollectObject(fx, 1);
        StandInPlayer.Run(0.5f);
        Assert.True(fx.activeSelf);
        StandInPlayer.Run(1);
        Assert.False(fx.activeSelf);
        Assert.Same(fx, GameObjectPool.instance.CreateObject("Fx", prefab, Vector3.zero, Quaternion.identity));
    }

    [Fact]
    public void ComponentPoolKeepsToItsLimit()
    {
        StandInPlayer.Reset();
        var model = new GameObject("Model").AddComponent<CharacterModel>();
        // Preloading stops at the limit.
        var pool = ComponentPool<CharacterModel>.Create(model, 10, 5, 3);
        Assert.Equal(3, pool.GetCount());

        var spawned = new List<CharacterModel>();
        for (int i = 0; i < 4; i++)
        {
            // Four spawns use up the 3 preloaded objects and create a fourth. Spawn(false) on the
            // empty pool then gives null instead of creating one.
            spawned.Add(pool.Spawn());
        }
        Assert.Equal(0, pool.GetCount());
        Assert.All(spawned, m => Assert.True(m.gameObject.activeSelf));
        Assert.Null(pool.Spawn(false));

        // Past the limit a given-back object is destroyed; a repeated one is refused.
        foreach (var m in spawned)
        {
            pool.Despawn(m);
        }
        pool.Despawn(spawned[0]);
        // A frame passes so the over-limit fourth object is destroyed; Unity's == then compares it
        // equal to null.
        StandInPlayer.Frame();
        Assert.Equal(3, pool.GetCount());
        Assert.True(spawned[3] == null);
        Assert.False(spawned[0].gameObject.activeSelf);

        // Lowering the limit destroys the surplus; a negative one means no limit.
        pool.maxCount = 1;
        Assert.Equal(1, pool.GetCount());
        pool.maxCount = -5;
        // A negative limit is stored as 0, and with 0 SetCount can grow the pool to 6.
        Assert.Equal(0, pool.maxCount);
        pool.SetCount(6);
        Assert.Equal(6, pool.GetCount());
    }
}
