/*
 * Plays whole matches through TestHost. Each test reloads a scene with a fixed Random seed and
 * sends input commands such as press, release, steer, wait, click and net on or off. It then reads
 * the screen dump, the live objects from StandInPlayer, PlayerPrefs or the printed log. Match,
 * Until and Chase all build on Run, which also appends every output to seen, so log lines printed
 * during waits can be searched afterwards. Steering is a direction on the x-z plane, and Chase
 * re-aims at the nearest tagged object every 0.2 s, so the results depend on the seed and the
 * scene layout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Daldatix.PlayTheBall.Vibration;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 13-20: the match scenes Game and GameFirst, driven as a player would from the host.
/// </summary>
public class GameJobsTests
{
    // What the commands printed, Debug lines included, since the test began.
    readonly StringBuilder seen = new StringBuilder();

    string Run(string commands)
    {
        string o = TestHost.Run(commands);
        // Job19 clears seen before its second match, so only lines from that match count.
        seen.Append(o);
        return o;
    }

    static string Screen() { return Commands.Execute("screen"); }

    static CharacterStatus Player { get { return GameObject.Find("Player").GetComponent<CharacterStatus>(); } }

    static List<GameObject> Active(string name)
    {
        // Names are matched by prefix, so Active("Enemy") would also count EnemyPoint objects.
        // Tests pass full names such as "Enemy(Clone)" where that matters.
        return StandInPlayer.AllObjects().FindAll(go => go.activeInHierarchy && go.name.StartsWith(name));
    }

    // A match of Game in that mode, started by a touch; the finger lifted (boost) and held to x, z.
    void Match(int seed, float x = 1, float z = 0, GAMEMODE mode = GAMEMODE.NoLimit)
    {
        // The seed is set before the scene loads, so spawns and AI choices repeat from run to run.
        UnityEngine.Random.InitState(seed);
        GameScene.Mode = mode;
        // The mode is a static read when the scene starts. The finally block puts NoLimit back
        // even if loading throws, so later tests that load Game directly play NoLimit.
        try { TestHost.Fresh("Game"); }
        finally { GameScene.Mode = GAMEMODE.NoLimit; }
        // Pressing and then releasing starts the match and gives the boost, and steer sets the
        // held direction.
        Run("press\nrelease");
        Steer(new Vector3(x, 0, z));
    }

    void Steer(Vector3 d)
    {
        // InvariantCulture keeps the decimal point a dot whatever the machine's locale, for
        // example "steer 0.5 1".
        Run(string.Format(CultureInfo.InvariantCulture, "steer {0} {1}", d.x, d.z));
    }

    // Waits in steps of 0.1 s until done, at most that long.
    bool Until(Func<bool> done, float seconds)
    {
        // The float steps add up, so the real wait can run one step past seconds. done is checked
        // once more after the loop so that the last step still counts.
        for (float t = 0; t < seconds && !done(); t += 0.1f) Run("wait 0.1");
        return done();
    }

    // Steers at the nearest active object with that tag until done, as the player does on the screen.
    bool Chase(string tag, Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.2f)
        {
            Vector3 me = Player.transform.position;
            GameObject best = null;
            foreach (var go in StandInPlayer.AllObjects())
                if (go.activeInHierarchy && go.CompareTag(tag) && (best == null || (go.transform.position - me).sqrMagnitude < (best.transform.position - me).sqrMagnitude))
                    best = go;
            // Squared distances find the nearest object without square roots. When no tagged
            // object is active, the last direction is kept.
            if (best != null) Steer((best.transform.position - me).normalized);
            Run("wait 0.2");
        }
        return done();
    }

    // The result panel after the 90 s: its coins and stars (from the ad button's "获取{3 x stars}颗星").
    void Result(out long coins, out int stars, out string panel)
    {
        // 92 s covers the 90 s match plus a margin.
        Assert.True(Until(() => Active("Settlement").Count > 0, 92));
        panel = Active("win").Count > 0 ? "win" : "lose";
        coins = long.Parse(GameObject.Find(panel + "CoinNumTxt").GetComponent<UnityEngine.UI.Text>().text);
        string ad = GameObject.Find(panel).transform.Find("Button02/Text").GetComponent<UnityEngine.UI.Text>().text;
        // For a text whose number is 9, Substring takes what lies between the two leading
        // characters and 颗, and 9 / 3 gives 3 stars.
        stars = int.Parse(ad.Substring(2, ad.IndexOf('颗') - 2)) / 3;
    }

    [Fact]
    public void Job13_MatchHasStartTipTimerRanksTrailEatingAndCamera()
    {
        UnityEngine.Random.InitState(3);
        TestHost.Fresh("Game");
        Assert.Contains("tipsText \"按住屏幕开始游戏\"", Screen());
        Run("wait 1");
        // One second into the scene, before the touch, the player sits at (70, 0, 40).
        Assert.Equal(new Vector3(70, 0, 40), Player.transform.position);
        Run("press\nrelease\nsteer 0 1\nwait 10");
        string s = Screen();
        Assert.DoesNotContain("tipsText", s);
        // 01:20 after 10 s shows that the 90 s timer started at the press, not at scene load.
        Assert.Contains("TimeLabel \"01:20\"", s);
        Assert.Contains("restNum \"", s);
        Assert.Contains("RankItem3/rankName \"篮翔小司机\"", s);
        Assert.Contains("EnemyPoint(Clone) (image)", s);
        Assert.NotEmpty(Active("PlayerPoint"));
        var cam = Camera.main.transform.position - Player.transform.position;
        // The camera follows from about 35 units above the car, within 0.31 of it in x.
        Assert.InRange(cam.x, -0.31f, 0.31f);
        Assert.InRange(cam.y, 34.9f, 35.1f);
        // Items make the car longer; a power-up gives God (its glow) or 20 more length.
        int len = Player.MaxLength;
        Assert.True(Chase("Item", () => Player.MaxLength > len, 30));
        bool god = false, longer = false;
        // Chase keeps going until both effects have been seen, in either order, within 60 s.
        Assert.True(Chase("Buff", () =>
        {
            god |= Player.GetComponent<CharacterBuff>().GoodeBuff.activeSelf;
            longer |= Player.MaxLength >= len + 20;
            return god && longer;
        }, 60));
    }

    [Fact]
    public void Job13_DyingWhileInvincibleTakesOffTheSpeedItAdded()
    {
        Match(3, 0, 1);
        var motor = Player.GetComponent<CharacterMotor>();
        // The base speed is read before the pick-up, so the check after death can show that the
        // boost was removed in full.
        float speed = motor.moveSpeed;
        Assert.True(Chase("Buff", () => Player.GetComponent<CharacterBuff>().GoodeBuff.activeSelf, 60));
        Assert.True(motor.moveSpeed > speed);
        Steer(new Vector3(0, 0, -1));
        Assert.True(Until(() => Player.IsDie, 5));
        Assert.Equal(speed, motor.moveSpeed);
    }

    [Fact]
    public void Job14_OpponentsSpawnAwayNamedColouredDieAndArePooled()
    {
        Match(5);
        var enemies = Active("Enemy(Clone)");
        Assert.NotEmpty(enemies);
        foreach (var e in enemies)
        {
            Assert.True(Vector3.Distance(e.transform.position, Player.transform.position) > 48);
            Assert.NotEqual(Player.SkinIndex, e.GetComponent<CharacterStatus>().SkinIndex);
            Assert.StartsWith("车手", e.GetComponent<CharacterStatus>().PlayerName);
        }
        var seen = new HashSet<AI.FSM.FSMStateID>();
        // The lambda always returns false, so Until runs the full 40 s and only records the states
        // it sees.
        Until(() =>
        {
            foreach (var e in Active("Enemy(Clone)")) seen.Add(e.GetComponent<AI.FSM.BaseFSM>().currentSateId);
            return false;
        }, 40);
        Assert.Contains(AI.FSM.FSMStateID.Hide, seen);
        Assert.True(seen.Count >= 3);
        // Some opponent has died by now, so the count of opponents still alive is below 15/15.
        Assert.DoesNotContain("restNum \"15/15\"", Screen());
        Assert.NotEmpty(Active("Part"));
        int pooled = StandInPlayer.AllObjects().FindAll(go => go.name == "Enemy(Clone)").Count;
        // The 14 pooled opponents are a 15-player map less the player, counted whether active or
        // not, so dead opponents went back into the pool.
        Assert.Equal(14, pooled);
    }

    [Fact]
    public void Job15_NoLimitDeathExplodesThenRebirthWithCountdownAndTwoSecondsGod()
    {
        Match(7);
        Assert.True(Until(() => Player.IsDie, 10));
        Assert.True(Until(() => Active("DieEffect").Count > 0, 2));
        // The countdown shows 3 within a second of the explosion. During the next 2.5 s the player
        // does not move and the countdown reaches 1. A second later the player is reborn elsewhere
        // with God on, and it is gone 2 s after that.
        Assert.True(Until(() => Screen().Contains("TimeExCutDown \"3\""), 1));
        Vector3 at = Player.transform.position;
        Run("wait 2.5");
        Assert.Equal(at, Player.transform.position);
        Assert.Contains("TimeExCutDown \"1\"", Screen());
        Run("wait 1");
        Assert.NotEqual(at, Player.transform.position);
        Assert.True(Player.GetComponent<CharacterBuff>().IsInGod);
        Run("wait 2");
        Assert.False(Player.GetComponent<CharacterBuff>().IsInGod);
        // In NoLimit this death does not bring up the result panel.
        Assert.DoesNotContain("Settlement", Screen());
    }

    [Fact]
    public void Job15_ThreeMinutesOffersRebirthOnceThenShowsTheResult()
    {
        Match(7, mode: GAMEMODE.ThreeMinutes);
        Assert.True(Until(() => Active("ReBirth").Count > 0, 15));
        // An empty reply means the click went through with no message.
        Assert.Equal("", Run("click ReBirthBtn"));
        Assert.True(Until(() => Player.IsDie, 20));
        Assert.True(Until(() => Active("Settlement").Count > 0, 5));
        // After the second death no rebirth is offered, and the result panel appears instead.
        Assert.Empty(Active("ReBirth"));
        Assert.Contains("Button01", Screen());
    }

    [Fact]
    public void Job15_GivingUpWhileAnOpponentDiesCollectsItOnce()
    {
        Match(7, mode: GAMEMODE.ThreeMinutes);
        var enemies = EnemyManager.instance;
        // Waits until the rebirth offer is up while some opponent is already dead, so giving up
        // overlaps that opponent's collection.
        Assert.True(Until(() => Active("ReBirth").Count > 0 && enemies.AllEnemy.Exists(e => e.IsDie), 15));
        Run("wait 1.5\nclick GiveUpBtn\nwait 4");
        Assert.True(Active("Settlement").Count > 0);
        // EnemyTotalNum ends at exactly 0, so each dying opponent was counted out once.
        Assert.Equal(0, enemies.EnemyTotalNum);
    }

    [Fact]
    public void Job16_NoNetShowsTipsThenAdDoublesCoinsAndTriplesStars()
    {
        Match(11);
        Result(out long coins, out int stars, out string panel);
        // The length text ends with 米; trimming it leaves the number that must be saved as
        // maxLength.
        int len = int.Parse(GameObject.Find(panel + "LenTxt").GetComponent<UnityEngine.UI.Text>().text.TrimEnd('米'));
        // With the net off, the ad button only shows NoNetTips and the scene stays Game.
        Run("net off\nclick Button02");
        Assert.Contains("NoNetTips/txt", Screen());
        Assert.Equal("Game", StandInPlayer.CurrentScene);
        Run("net on\nclick Button02\nwait 0.1");
        Assert.Equal("Main", StandInPlayer.CurrentScene);
        // Doubling pays coins × stars × 2 on top of the starting 500: for example, 120 coins and 2
        // stars save 980.
        Assert.Equal((500 + coins * stars * 2).ToString(), PlayerPrefs.GetString("CoinNum"));
        // Stars are saved tripled, as the ad button's text promised.
        Assert.Equal(stars * 3, PlayerPrefs.GetInt("StarNum"));
        Assert.Equal(len, PlayerPrefs.GetInt("maxLength"));
    }

    [Fact]
    public void Job17_TutorialFromStartToContinueAndBackToMain()
    {
        UnityEngine.Random.InitState(13);
        TestHost.Fresh("Main");
        // A fresh save is a new player, so Start leads to GameFirst, which shows tips0 and no
        // start tip.
        Run("click startBtn\nwait 0.1");
        Assert.Equal("GameFirst", StandInPlayer.CurrentScene);
        Assert.Contains("tips0", Screen());
        Assert.DoesNotContain("tipsText", Screen());
        var guid = FirstGameGuid.instance;
        Run("press");
        // The tutorial steps advance on events: step 1 after pressing, 2 after releasing, 3 after
        // an Item, 4 after a Buff, 6 or more after reaching an enemy body, and 7 after a Part.
        Assert.True(Until(() => guid.Step == 1, 5));
        Run("release");
        Assert.True(Until(() => guid.Step == 2, 3));
        Assert.True(Chase("Item", () => guid.Step == 3, 120));
        Assert.True(Chase("Buff", () => guid.Step == 4, 60));
        Assert.True(Chase("EnemyBody", () => guid.Step >= 6, 120));
        Assert.True(Chase("Part", () => guid.Step == 7, 60));
        // The continue button stays hidden until tips7 shows, some seconds later.
        Assert.Empty(Active("continueButton"));
        Run("wait 5");
        Assert.Contains("tips7", Screen());
        Run("click continueButton\nwait 0.1");
        Assert.Equal("Main", StandInPlayer.CurrentScene);
        // Finishing the tutorial clears the new-player flag.
        Assert.False(Singleton<GlobaldataManager>.Instance.isNewPlayer);
    }

    [Fact]
    public void Job18_AnalyticsInitInfoAndEndOfMatchOnCollect()
    {
        TestHost.Fresh("Main");
        PlayerPrefs.SetString("CoinNum", "1234");
        // The native start is logged after CoinNum is set, so SendInitInfo reports the saved 1234.
        Assert.Contains("[analytics] SendInitInfo 0 1234 0", TestHost.Log(JuLiangUN.StandInNativeStart));
        Match(17);
        Result(out long coins, out int stars, out string panel);
        // Substring(3) drops the three-character label in front of the rank value.
        string rank = GameObject.Find(panel + "RankTxt").GetComponent<UnityEngine.UI.Text>().text.Substring(3);
        string log = Run("click Button01\nwait 0.1");
        Assert.Contains("[analytics] SendGetCoins coin jiesuan_putong " + coins, log);
        Assert.Contains("[analytics] SendGetCoins star jiesuan_putong " + stars, log);
        // The end of the match reports the map name, then success for the win panel and fail
        // otherwise, with the rank later in the same line.
        Assert.Contains("[analytics] SendEndPlay 地图1 0 " + (panel == "win" ? "success" : "fail"), log);
        Assert.Contains(" " + rank + " ", log.Substring(log.IndexOf("SendEndPlay")));
        // A plain collect adds the coins once, unlike the doubled ad path in Job16.
        Assert.Equal((500 + coins).ToString(), PlayerPrefs.GetString("CoinNum"));
    }

    [Fact]
    public void Job19_VibrationFollowsTheSettingAndImpact()
    {
        Match(19, 0, 1);
        // The condition is always false, so Chase drives toward Buffs for the full 20 s just to
        // cause impacts.
        Chase("Buff", () => false, 20);
        Assert.Contains("[haptic]", seen.ToString());
        seen.Clear();
        UnityEngine.Random.InitState(19);
        TestHost.Fresh("Game");
        // The setting is changed after the scene loads; the assertion below shows it still takes
        // effect in this match.
        PlayerPrefs.SetInt("isVibrate", 0);
        Run("press\nrelease\nsteer 0 1");
        Chase("Buff", () => false, 20);
        Assert.DoesNotContain("[haptic]", seen.ToString());
        // Impact prints nothing while vibrate is off, and prints a LightImpact line once vibrate
        // is turned on.
        Assert.Equal("", TestHost.Log(VibrationController.instance.Impact));
        VibrationController.instance.vibrate = true;
        Assert.Contains("[haptic] LightImpact", TestHost.Log(VibrationController.instance.Impact));
    }

    [Fact]
    public void Job20_DrawPathManagerPaintsTwelvePixelBlocks()
    {
        TestHost.Fresh("Game");
        var d = UnityEngine.Object.FindObjectOfType<DrawPathManager>();
        // At (0.1, 0, 0.05) the painted block spans x 96 to 107 and y 45 to 56, twelve pixels each
        // way. The probes just outside it, at x 108 and y 44, stay unpainted.
        d.SetColor(new Vector3(0.1f, 0, 0.05f), Color.red);
        Assert.Equal(Color.red, d.myTexture.GetPixel(96, 45));
        Assert.Equal(Color.red, d.myTexture.GetPixel(107, 56));
        Assert.NotEqual(Color.red, d.myTexture.GetPixel(108, 51));
        Assert.NotEqual(Color.red, d.myTexture.GetPixel(102, 44));
        d.SetColor(new Vector3(0.25f, 0, 0.25f), Color.blue);
        // A point at (0.25, 0, 0.25) reaches pixel (255, 255), while (0, 0) stays unpainted.
        Assert.Equal(Color.blue, d.myTexture.GetPixel(255, 255));
        Assert.NotEqual(Color.blue, d.myTexture.GetPixel(0, 0));
    }
}
