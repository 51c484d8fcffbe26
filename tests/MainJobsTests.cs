/*
 * Drives the menu scene Main through TestHost commands. It checks what the player sees, using
 * texts found by path through Commands.Find, and what is saved in PlayerPrefs. Saved writes a save
 * and then restarts, so the scene's start-up code reads it, while Fresh starts on an empty save.
 * Garage tests seat cars through SeatCars and wait out the merge timer with wait commands.
 * Analytics lines in Run's output show that a payout or an ad call happened.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 1-12: scene Main (menu, sign-in, garage, map picker, settings), driven as a player would
/// from the host.
/// </summary>
public class MainJobsTests
{
    static string Run(string commands) { return TestHost.Run(commands); }

    // A save left by an earlier session, then the game started on it.
    static void Saved(Action save)
    {
        // The save is written while nothing is running, and only then is the game restarted,
        // because the scene reads the save during start-up.
        PlayerPrefs.DeleteAll();
        save();
        TestHost.Restart();
    }

    static GameObject Obj(string path)
    {
        string why;
        var go = Commands.Find(path, out why);
        // When the object is missing, the assertion shows Commands' reason instead of a bare null
        // failure.
        Assert.True(go != null, why);
        return go;
    }

    static bool Shown(string path)
    {
        string why;
        return Commands.Find(path, out why) != null;
    }

    static string Txt(string path) { return Obj(path).GetComponent<Text>().text; }

    static string Coins { get { return PlayerPrefs.GetString("CoinNum"); } }

    static int CarsOnPlatform(string name)
    {
        // Only active cars parented directly to carRoot count, so pop-up and menu copies of the
        // same prefab are left out.
        return StandInPlayer.AllObjects().FindAll(go => go.activeInHierarchy && go.name == name && go.transform.parent.name == "carRoot").Count;
    }

    // Garage seats 0.. filled with cars of these levels (as the scene's car prefabs hold them).
    static void SeatCars(params int[] levels)
    {
        int[] models = MainScene.CarModels;
        // Level 17 becomes "1," + models[7] + ",1": the ones digit picks the model and the tens
        // digit goes in the last field.
        for (int i = 0; i < levels.Length; i++)
            PlayerPrefs.SetString("userCarPos_" + i, "1," + models[levels[i] % 10] + "," + levels[i] / 10);
    }

    [Fact]
    public void MainMenuShowsTheSaveAndCutsTheNameToSix()
    {
        Saved(() =>
        {
            PlayerPrefs.SetString("CoinNum", "1234567");
            PlayerPrefs.SetInt("StarNum", 3);
            PlayerPrefs.SetInt("maxLength", 42);
            PlayerPrefs.SetInt("SceneLevel", 2);
        });
        // 1234567 coins shows as 1.23M, with the decimals cut to two.
        Assert.Equal("1.23M", Txt("MainMenu/coinTxt"));
        Assert.Equal("3", Txt("MainMenu/starTxt"));
        Assert.Equal("历史最长：42米", Txt("maxLengthTxt"));
        // The menu background texture is named after SceneLevel.
        Assert.Equal("2", Obj("MainMenu/Bg").GetComponent<RawImage>().texture.name);

        Run("type userNameInput Racer123");
        // Typing Racer123 saves and shows only its first six characters.
        Assert.Equal("Racer1", PlayerPrefs.GetString("PlayerName"));
        Assert.Equal("Racer1", Obj("userNameInput").GetComponent<InputField>().text);

        var car = Obj("playerRoot/Car0(Clone)").transform;
        float y = car.localEulerAngles.y;
        Run("wait 1");
        Assert.NotEqual(y, car.localEulerAngles.y);
    }

    [Fact]
    public void StartGoesToTheTutorialForANewPlayerElseTheMatchPageThenGame()
    {
        TestHost.Fresh();
        // A fresh save counts as a new player, so Start reports map 1 and loads GameFirst.
        Assert.Contains("[analytics] SendStartPlay 地图1 0", Run("click startBtn"));
        Run("wait 0.1");
        Assert.Equal("GameFirst", StandInPlayer.CurrentScene);

        // isNewPlayer saved as 1 means the player is not new, because the flag is stored inverted.
        // Start therefore opens the match page first, and Game follows about 4 s later.
        Saved(() => PlayerPrefs.SetInt("isNewPlayer", 1));
        Run("click startBtn\nwait 0.5");
        Assert.StartsWith("预计用时:", Txt("MatchPage/tipsText"));
        Assert.Equal("Main", StandInPlayer.CurrentScene);
        Run("wait 4");
        Assert.Equal("Game", StandInPlayer.CurrentScene);
    }

    [Fact]
    public void SignInPaysTheCoinDayOnConfirmAndKeepsTheDate()
    {
        TestHost.Fresh();
        Run("click dailyLoginBtn\nwait 0.5");
        Assert.Contains("立即领取", Txt("Day1/bottom/Text"));
        // Taking day 1 reports 200000 coins and shows 200.00K, but only the confirm button pays,
        // turning 500 into 200500.
        Assert.Contains("SendGetCoins coin qian_dao 200000", Run("click Day1/bottom"));
        Assert.Equal("200.00K", Txt("getCoinTips/coinText"));
        Assert.Equal("500", Coins);
        Run("click tipsConfirmBtn");
        Assert.Equal("200500", Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("LoginDay"));

        // Later the same day: day 1 shows as got and day 2 cannot be taken yet.
        TestHost.Restart();
        Run("click dailyLoginBtn\nwait 0.5");
        Assert.Contains("已领取", Txt("Day1/bottom/Text"));
        Assert.Contains("disabled", Run("click Day2/bottom"));
    }

    [Fact]
    public void SignInDayThreeGivesTheFirstSpecialCar()
    {
        Saved(() =>
        {
            // isFirstOpen 0 stops Init from resetting the sign-in, and an earlier last sign-in day
            // makes day 3 claimable.
            PlayerPrefs.SetInt("isFirstOpen", 0);
            PlayerPrefs.SetInt("LoginDay", 2);
            PlayerPrefs.SetString("lastLoginDay", "1/1/2020");
        });
        Run("click dailyLoginBtn\nwait 0.5\nclick Day3/bottom");
        Assert.True(Shown("newCarRoot/Car40(Clone)"));
        // Day 3 gives special car 1 (Car40) with no double-by-ad button and no coins.
        Assert.False(Shown("GetNewCar/getDoubleButton"));
        Run("click getBtn\nclick garageBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("isGetSpecialCar_1"));
        Assert.Equal(3, PlayerPrefs.GetInt("LoginDay"));
        Assert.Equal("500", Coins);
        Assert.True(Shown("specialCar_1"));
    }

    [Fact]
    public void BuyingChargesTheRisingPriceAndDropsTheCarIntoASeat()
    {
        TestHost.Fresh();
        Run("click garageBtn");
        Assert.Contains("购买成功，车来了！", Run("click ShopItem0/buyBtn\nscreen"));
        // The first car costs 100, leaving 400, and the next price is 110, a factor of 1.1.
        Assert.Equal("400", Coins);
        Assert.Equal("110", Txt("ShopItem0/buyBtn/price/priceTxt"));
        Run("wait 1.5");
        // About 1.5 s later the car lands on the platform, in exactly one seat saved as "1,1,0".
        Assert.Equal(1, CarsOnPlatform("Car0(Clone)"));
        int seats = 0;
        for (int i = 0; i < 18; i++) if (PlayerPrefs.GetString("userCarPos_" + i) == "1,1,0") seats++;
        Assert.Equal(1, seats);

        PlayerPrefs.SetString("CoinNum", "50");
        // Too few coins gives the short-of-coins tip and leaves the 50 untouched.
        Assert.Contains("金币不足~", Run("click ShopItem0/buyBtn\nscreen"));
        Assert.Equal("50", Coins);
    }

    [Fact]
    public void EqualCarsMergeIntoANewBestLevelWithAPrizeAndComeBackAfterARestart()
    {
        TestHost.Fresh();
        Run("click garageBtn\nclick ShopItem0/buyBtn\nclick ShopItem0/buyBtn");
        // Two level-0 cars merge within 5.5 s. The merge reports a prize of 20 and raises Level to
        // 1, which is shown as level 2.
        Assert.Contains("SendGetCoins coin he_cheng_che 20", Run("wait 5.5"));
        Assert.Equal(1, CarsOnPlatform("Car1(Clone)"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
        Assert.Equal("合成库2级", Txt("levelInfoTxt"));
        Assert.True(Shown("ShopItem1"));

        long before = long.Parse(Coins);
        Run("wait 1");
        // Income adds coins over time, and Space shows a profit text starting with +.
        Assert.True(long.Parse(Coins) > before);
        Run("key Space");
        Assert.StartsWith("+", Txt("ProfitTxt/profit0"));

        int cars = StandInPlayer.AllObjects().FindAll(go => go.activeInHierarchy && go.transform.parent != null && go.transform.parent.name == "carRoot").Count;
        TestHost.Restart();
        Run("click garageBtn\nwait 0.1");
        // After a restart the garage comes back with the same number of cars.
        Assert.Equal(cars, StandInPlayer.AllObjects().FindAll(go => go.activeInHierarchy && go.transform.parent != null && go.transform.parent.name == "carRoot").Count);
    }

    [Fact]
    public void AFullGarageRefusesToBuyAndMergesItsLowestCar()
    {
        Saved(() =>
        {
            PlayerPrefs.SetInt("Level", 17);
            SeatCars(0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17);
        });
        Run("click garageBtn");
        // With all 18 seats taken, buying is refused and the coins stay at 500. The timed merge
        // still runs and pays 20, and no Car0 is left on the platform.
        Assert.Contains("车位不足，稍等片刻~", Run("click ShopItem0/buyBtn\nscreen"));
        Assert.Equal("500", Coins);
        Assert.Contains("he_cheng_che 20", Run("wait 5.5"));
        Assert.Equal(0, CarsOnPlatform("Car0(Clone)"));
    }

    [Fact]
    public void AFullGarageOfTopLevelCarsKeepsThemAll()
    {
        Saved(() =>
        {
            PlayerPrefs.SetInt("Level", 39);
            SeatCars(Array.ConvertAll(new int[18], l => 39));
        });
        // Eighteen level-39 cars have no higher level to merge into, so all of them stay and no
        // ERROR line is printed.
        Assert.DoesNotContain("ERROR", Run("click garageBtn\nwait 5.5"));
        Assert.Equal(18, CarsOnPlatform("Car39(Clone)"));
    }

    // The new car pop-up after merging two level-7 cars (display level 8); the garage is then
    // closed so that no income mixes in.
    static void NewCarPopUp()
    {
        Saved(() =>
        {
            PlayerPrefs.SetInt("Level", 6);
            SeatCars(6, 6);
        });
        Run("click garageBtn\nwait 5.5\nclick Garage/closeBtn");
        // The pop-up offers 1280 coins, shown as 1.28K.
        Assert.Equal("1.28K", Txt("GetNewCar/coinTxt"));
        Assert.True(Shown("newCarRoot/Car7(Clone)"));
    }

    [Fact]
    public void NewCarPopUpDoublesByAdAndDoesNotPayAgainLater()
    {
        NewCarPopUp();
        long before = long.Parse(Coins);
        // The ad doubles the offer, paying 2 × 1280 = 2560 at once and closing the pop-up.
        Assert.Contains("hechengxinche_shuangbei 2560", Run("click getDoubleButton"));
        Assert.Equal(before + 2560, long.Parse(Coins));
        Assert.False(Shown("TipsPage"));
        // The pop-up's own 10 s pay-out does not fire afterwards: 11 s later the coins are
        // unchanged.
        Assert.DoesNotContain("ERROR", Run("wait 11"));
        Assert.Equal(before + 2560, long.Parse(Coins));
    }

    [Fact]
    public void NewCarPopUpPaysByItselfAfterTenSeconds()
    {
        NewCarPopUp();
        long before = long.Parse(Coins);
        Run("net off\nclick getDoubleButton");
        Assert.True(Shown("NoNetTips"));
        // With the net off the ad cannot run, so NoNetTips shows. After 10 s the pop-up pays the
        // plain 1280 and closes by itself.
        Run("wait 10");
        Assert.Equal(before + 1280, long.Parse(Coins));
        Assert.False(Shown("TipsPage"));
    }

    [Fact]
    public void SpeedUpIsFreeOnceThenNeedsTheAdAndResumesAfterARestart()
    {
        TestHost.Fresh();
        Run("click garageBtn\nclick speedUpBtn");
        Assert.True(Shown("btn/first"));
        // The first speed-up is free and is saved as isFirstUseSpeed 1. A second later its timer
        // reads 05:5x, and the speed-up button stays disabled while the timer runs.
        Run("click btn\nwait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("isFirstUseSpeed"));
        Assert.StartsWith("05:5", Txt("speedUpBtn/Text"));
        Assert.Contains("disabled", Run("click speedUpBtn"));
        // Merges run four times faster: two cars bought now merge within 3 s (else 5 s).
        Assert.Contains("he_cheng_che 20", Run("click ShopItem0/buyBtn\nclick ShopItem0/buyBtn\nwait 3"));

        TestHost.Restart();
        Run("click garageBtn");
        // The running timer survives a restart.
        Assert.StartsWith("05:5", Txt("speedUpBtn/Text"));

        PlayerPrefs.SetString("lastSpeedUpBeginTime", DateTime.Now.AddSeconds(-1).ToString());
        TestHost.Restart();
        // Once the free use is spent, the panel shows the normal, ad-backed button. Without the
        // net it shows NoNetTips; with the net it reports the ad and the timer restarts.
        Run("click garageBtn\nnet off\nclick speedUpBtn\nclick btn");
        Assert.True(Shown("btn/normal"));
        Assert.True(Shown("NoNetTips"));
        Assert.Contains("SendAdShow jilishipin jiasu_hecheng", Run("net on\nclick btn"));
        Assert.StartsWith("05:5", Txt("speedUpBtn/Text"));
    }

    [Fact]
    public void ChoosingAnOwnedCarSavesItAndTheMenuDrivesIt()
    {
        Saved(() => PlayerPrefs.SetInt("Level", 1));
        Run("click garageBtn\nclick ShopItem1/selectBtn_1");
        Assert.Equal("立即使用", Txt("UseBtn/Text"));
        Run("click UseBtn");
        Assert.Equal("使用中", Txt("UseBtn/Text"));
        Assert.True(Shown("ShopItem1/usingLabel"));
        Assert.False(Shown("ShopItem0/usingLabel"));
        // Owning level 1 lets ShopItem1 be used. It is saved as curCarIndex 0 with carLevelIndex
        // 1, and the menu then shows Car1.
        Assert.Equal(0, PlayerPrefs.GetInt("curCarIndex"));
        Assert.Equal(1, PlayerPrefs.GetInt("carLevelIndex"));
        Run("click exitBtn\nclick Garage/closeBtn");
        Assert.True(Shown("playerRoot/Car1(Clone)"));
    }

    [Fact]
    public void ChoosingASpecialCarDrivesThatCar()
    {
        Saved(() => PlayerPrefs.SetInt("isGetSpecialCar_1", 1));
        Run("click garageBtn\nclick specialCar_1/selectBtn_1\nclick UseBtn\nclick exitBtn\nclick Garage/closeBtn");
        // Special car 1 is saved as curCarIndex 2 with carLevelIndex 40, and the menu shows Car40.
        Assert.Equal(2, PlayerPrefs.GetInt("curCarIndex"));
        Assert.Equal(40, PlayerPrefs.GetInt("carLevelIndex"));
        Assert.True(Shown("playerRoot/Car40(Clone)"));
    }

    [Fact]
    public void MapPickerConfirmsOnlyWithEnoughStars()
    {
        TestHost.Fresh();
        Run("click levelChooseBtn\nwait 0.5\nclick Map1");
        // Map 2 needs 10 stars and holds 20 players. With 0 stars only the unlock button shows.
        Assert.Equal("2级", Txt("levelText"));
        Assert.Equal("地图2-20人局", Txt("infoText"));
        Assert.Equal("解锁地图：0/10星星", Txt("upgradeBtn/Text"));
        Assert.False(Shown("confirmBtn"));

        PlayerPrefs.SetInt("StarNum", 10);
        // Clicking Map0 and then Map1 selects map 2 again, so the panel reads the new star count
        // before confirm.
        Run("click Map0\nclick Map1\nclick confirmBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("SceneLevel"));
        Assert.Equal("1", Obj("MainMenu/Bg").GetComponent<RawImage>().texture.name);
        Assert.False(Shown("LevelChoose"));
    }

    [Fact]
    public void EnoughStarsUnlockTheNextMapOnStartAndGoSelectsIt()
    {
        Saved(() => PlayerPrefs.SetInt("StarNum", 10));
        // Having 10 stars at start-up unlocks map 2 at once. A pop-up names it, maxSceneLevel
        // becomes 1, and the menu car stays hidden until go, which also selects the map.
        Assert.Equal("地图2", Txt("newSceneTips/sceneName"));
        Assert.Equal(1, PlayerPrefs.GetInt("maxSceneLevel"));
        Assert.False(Shown("playerRoot/Car0(Clone)"));
        Run("click goBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("SceneLevel"));
        Assert.Equal("1", Obj("MainMenu/Bg").GetComponent<RawImage>().texture.name);
        Assert.True(Shown("playerRoot/Car0(Clone)"));
    }

    [Fact]
    public void SettingsAreSavedAndMusicStopsAndStarts()
    {
        TestHost.Fresh();
        Func<bool> music = () => StandInPlayer.Playing().Exists(s => s.clip != null && s.clip.name == "bgm1");
        Assert.True(music());
        // Turning music off saves isPlayBGM 0 and stops bgm1, and turning it on again restarts it.
        // The shake and volume buttons save isVibrate and isPlaySound as 0.
        Run("click settingBtn\nclick musicBtn\nwait 0.2");
        Assert.Equal(0, PlayerPrefs.GetInt("isPlayBGM"));
        Assert.False(music());
        Run("click musicBtn\nclick shakeBtn\nclick volumeBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("isPlayBGM"));
        Assert.True(music());
        Assert.Equal(0, PlayerPrefs.GetInt("isVibrate"));
        Assert.Equal(0, PlayerPrefs.GetInt("isPlaySound"));
    }

    [Fact]
    public void GarageDebugButtonsAddCoinsAndResetTheFreeSpeedUp()
    {
        TestHost.Fresh();
        PlayerPrefs.SetInt("isFirstUseSpeed", 1);
        Run("click garageBtn\nclick GMAddCoin\nclick GMClearAD");
        // GMAddCoin adds 10^18 to the starting 500, which still fits in a long. GMClearAD resets
        // the free speed-up flag.
        Assert.Equal("1000000000000000500", Coins);
        Assert.Equal(0, PlayerPrefs.GetInt("isFirstUseSpeed"));
    }
}
