/*
 * Persists player settings and progress in Unity PlayerPrefs, one key per property, and most
 * getters write a default the first time a key is missing so later reads find it. Booleans are
 * stored as ints, but the encoding differs: isNewPlayer and isFirstUseSpeedUp store 0 for true,
 * while the sound, vibration and special-car flags store 1 for true. Coins are kept as decimal
 * text that AddCoin and SubCoin parse and rewrite. The two dictionaries load every slot from
 * PlayerPrefs on first access and then serve a cached copy.
 */
using System.Collections.Generic;
using UnityEngine;


public class GlobaldataManager : Singleton<GlobaldataManager>
{

    /// <summary>
    /// 连续不断签到天数（第0天没有奖励,从1开始）
    /// </summary>
    public int loginDay
    {
        // Has no HasKey check, so a missing key reads as the PlayerPrefs default of 0, matching
        // day zero with no reward.
        get { return PlayerPrefs.GetInt("LoginDay"); }
        set { PlayerPrefs.SetInt("LoginDay", value); }
    }

    /// <summary>
    /// Held only in memory, so it is false on a new instance until something sets it.
    /// </summary>
    public bool todayHasGotPrize { get; set; }

    public bool isNewPlayer
    {
        get
        {
            // The first read creates the key as 0, which this property treats as true, so a player
            // stays new until the setter stores false as 1.
            if (!PlayerPrefs.HasKey("isNewPlayer"))
            {
                PlayerPrefs.SetInt("isNewPlayer", 0);
                return true;
            }
            return PlayerPrefs.GetInt("isNewPlayer") == 0 ? true : false;
        }
        set { PlayerPrefs.SetInt("isNewPlayer", value ? 0 : 1); }
    }

    /// <summary>
    /// 第一次启动时使用
    /// </summary>
    public int isFirstOpen
    {
        get
        {
            // A missing key is stored as 0, yet this first read returns 1; later reads return 0
            // unless the setter writes 1. As a result, Init's first-launch branch runs only once.
            if (!PlayerPrefs.HasKey("isFirstOpen"))
            {
                PlayerPrefs.SetInt("isFirstOpen", 0);
                return 1;
            }
            return PlayerPrefs.GetInt("isFirstOpen");
        }
        set
        {
            PlayerPrefs.SetInt("isFirstOpen", value);
        }
    }

    /// <summary>
    /// 是否是第一次使用加速道具
    /// </summary>
    public bool isFirstUseSpeedUp
    {
        get
        {
            // Uses the same inverted encoding as isNewPlayer: a stored 0 means the speed-up has
            // not been used yet.
            if (!PlayerPrefs.HasKey("isFirstUseSpeed"))
            {
                PlayerPrefs.SetInt("isFirstUseSpeed", 0);
                return true;
            }
            return PlayerPrefs.GetInt("isFirstUseSpeed") == 0 ? true : false;
        }
        set { PlayerPrefs.SetInt("isFirstUseSpeed", value ? 0 : 1); }
    }

    public bool isPlayBGM
    {
        get
        {
            // Music, sound and vibration default to on: the missing key is created as 1, and 1
            // reads as true.
            if (!PlayerPrefs.HasKey("isPlayBGM"))
            {
                PlayerPrefs.SetInt("isPlayBGM", 1);
                return true;
            }
            return PlayerPrefs.GetInt("isPlayBGM") == 1 ? true : false;
        }
        set { PlayerPrefs.SetInt("isPlayBGM", value ? 1 : 0); }
    }


    public bool isPlaySound
    {
        get
        {
            if (!PlayerPrefs.HasKey("isPlaySound"))
            {
                PlayerPrefs.SetInt("isPlaySound", 1);
                return true;
            }
            return PlayerPrefs.GetInt("isPlaySound") == 1 ? true : false;
        }
        set { PlayerPrefs.SetInt("isPlaySound", value ? 1 : 0); }
    }


    public bool isVibrate
    {
        get
        {
            if (!PlayerPrefs.HasKey("isVibrate"))
            {
                PlayerPrefs.SetInt("isVibrate", 1);
                return true;
            }
            return PlayerPrefs.GetInt("isVibrate") == 1 ? true : false;
        }
        set { PlayerPrefs.SetInt("isVibrate", value ? 1 : 0); }
    }

    /// <summary>
    /// 上一次登录的日期
    /// </summary>
    public string lastLoginDay
    {
        get { return PlayerPrefs.GetString("lastLoginDay"); }
        set { PlayerPrefs.SetString("lastLoginDay", value); }
    }

    /// <summary>
    /// 记录 上一次使用加速道具的开始时间
    /// </summary>
    public string lastSpeedUpBeginTime
    {
        get
        {
            // Unlike most getters here, a missing key is not created; callers get null.
            if (!PlayerPrefs.HasKey("lastSpeedUpBeginTime"))
            {
                return null;
            }
            return PlayerPrefs.GetString("lastSpeedUpBeginTime");
        }
        set { PlayerPrefs.SetString("lastSpeedUpBeginTime", value); }
    }

    public int level
    {
        get
        {
            // Level, SceneLevel, StarNum, maxLength and maxSceneLevel follow one pattern: a
            // missing key is written as 0 and 0 is returned.
            if (!PlayerPrefs.HasKey("Level"))
            {
                PlayerPrefs.SetInt("Level", 0);
                return 0;
            }
            return PlayerPrefs.GetInt("Level");
        }
        set
        {
            PlayerPrefs.SetInt("Level", value);
        }
    }


    public int sceneLevel
    {
        get
        {
            if (!PlayerPrefs.HasKey("SceneLevel"))
            {
                PlayerPrefs.SetInt("SceneLevel", 0);
                return 0;
            }
            return PlayerPrefs.GetInt("SceneLevel");
        }
        set
        {
            PlayerPrefs.SetInt("SceneLevel", value);
        }
    }

    public string coinNum
    {
        get
        {
            // Coins start at 500 on a new save; the value is text that AddCoin and SubCoin parse
            // as a long.
            if (!PlayerPrefs.HasKey("CoinNum"))
            {
                PlayerPrefs.SetString("CoinNum", "500");
                return PlayerPrefs.GetString("CoinNum");
            }
            return PlayerPrefs.GetString("CoinNum");
        }
        set
        {
            PlayerPrefs.SetString("CoinNum", value);
        }
    }

    public int starNum
    {
        get
        {
            if (!PlayerPrefs.HasKey("StarNum"))
            {
                PlayerPrefs.SetInt("StarNum", 0);
                return 0;
            }
            return PlayerPrefs.GetInt("StarNum");
        }
        set
        {
            PlayerPrefs.SetInt("StarNum", value);
        }
    }

    public int maxLength
    {
        get
        {
            if (!PlayerPrefs.HasKey("maxLength"))
            {
                PlayerPrefs.SetInt("maxLength", 0);
                return 0;
            }
            return PlayerPrefs.GetInt("maxLength");
        }
        set
        {
            PlayerPrefs.SetInt("maxLength", value);
        }
    }

    public int maxSceneLevel
    {
        get
        {
            if (!PlayerPrefs.HasKey("maxSceneLevel"))
            {
                PlayerPrefs.SetInt("maxSceneLevel", 0);
                return 0;
            }
            return PlayerPrefs.GetInt("maxSceneLevel");
        }
        set
        {
            PlayerPrefs.SetInt("maxSceneLevel", value);
        }
    }

    public string playerName
    {
        get
        {
            // Returns a fixed default name without storing it, so the key stays absent until the
            // setter runs.
            if (PlayerPrefs.HasKey("PlayerName"))
            {
                return PlayerPrefs.GetString("PlayerName");
            }
            else
            {
                return "篮翔小司机";
            }
        }
        set
        {
            PlayerPrefs.SetString("PlayerName", value);
        }
    }

    public int curCarIndex
    {
        get
        {
            if (PlayerPrefs.HasKey("curCarIndex"))
            {
                return PlayerPrefs.GetInt("curCarIndex");
            }
            else
            {
                // Defaults differ: the car index starts at 1, while the skin and car level indices
                // start at 0.
                PlayerPrefs.SetInt("curCarIndex", 1);
                return 1;
            }
        }
        set
        {
            PlayerPrefs.SetInt("curCarIndex", value);
        }
    }

    public int curSkinIndex
    {
        get
        {
            if (PlayerPrefs.HasKey("curSkinIndex"))
            {
                return PlayerPrefs.GetInt("curSkinIndex");
            }
            else
            {
                PlayerPrefs.SetInt("curSkinIndex", 0);
                return 0;
            }
        }
        set
        {
            PlayerPrefs.SetInt("curSkinIndex", value);
        }
    }

    public int carLevelIndex
    {
        get
        {
            if (PlayerPrefs.HasKey("carLevelIndex"))
            {
                return PlayerPrefs.GetInt("carLevelIndex");
            }
            else
            {
                PlayerPrefs.SetInt("carLevelIndex", 0);
                return 0;
            }
        }
        set
        {
            PlayerPrefs.SetInt("carLevelIndex", value);
        }
    }

    public bool isGetSpecialCar_1
    {
        get
        {
            if (PlayerPrefs.HasKey("isGetSpecialCar_1"))
            {
                // Any stored value other than 1 reads as false.
                if (PlayerPrefs.GetInt("isGetSpecialCar_1") == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                PlayerPrefs.SetInt("isGetSpecialCar_1", 0);
                return false;
            }
        }
        set
        {
            PlayerPrefs.SetInt("isGetSpecialCar_1", value ? 1 : 0);
        }
    }

    public bool isGetSpecialCar_2
    {
        get
        {
            if (PlayerPrefs.HasKey("isGetSpecialCar_2"))
            {
                if (PlayerPrefs.GetInt("isGetSpecialCar_2") == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                PlayerPrefs.SetInt("isGetSpecialCar_2", 0);
                return false;
            }
        }
        set
        {
            PlayerPrefs.SetInt("isGetSpecialCar_2", value ? 1 : 0);
        }
    }

    /// <summary>
    /// 攻击/防御装置购买次数
    /// </summary>
    private Dictionary<int, int> d = new Dictionary<int, int>();
    public Dictionary<int, int> buyTime
    {
        get
        {
            // Loads only while the cache is empty: keys buyTime_0 to buyTime_39 are read, with
            // missing ones created as 0, giving 40 entries.
            if (d.Count == 0)
            {
                for (int i = 0; i < 40; i++)
                {
                    if (!PlayerPrefs.HasKey("buyTime_" + i))
                    {
                        PlayerPrefs.SetInt("buyTime_" + i, 0);
                        d.Add(i, 0);
                    }
                    else
                    {
                        d.Add(i, PlayerPrefs.GetInt("buyTime_" + i));
                    }
                }
            }
            return d;
        }
        set
        {
            // Writes each pair to PlayerPrefs only and leaves d unchanged, so the getter reflects
            // only changes made through the dictionary it returned.
            foreach (KeyValuePair<int, int> item in value)
            {
                PlayerPrefs.SetInt("buyTime_" + item.Key, item.Value);
            }
        }
    }

    /// <summary>
    /// 攻击/防御信息
    /// </summary>
    private Dictionary<int, string> d_pos = new Dictionary<int, string>();
    public Dictionary<int, string> userCarPosInfo
    {
        get
        {
            if (d_pos.Count == 0)
            {
                // Uses the same lazy load for 18 slots, userCarPos_0 to userCarPos_17, with
                // missing ones stored as the text 0,0,0.
                for (int i = 0; i < 18; i++)
                {
                    if (!PlayerPrefs.HasKey("userCarPos_" + i))
                    {
                        PlayerPrefs.SetString("userCarPos_" + i, "0,0,0");
                        d_pos.Add(i, "0,0,0");
                    }
                    else
                    {
                        d_pos.Add(i, PlayerPrefs.GetString("userCarPos_" + i));
                    }
                }
            }
            return d_pos;
        }
        set
        {
            foreach (KeyValuePair<int, string> item in value)
            {
                PlayerPrefs.SetString("userCarPos_" + item.Key, item.Value);
            }
        }
    }

    /// <summary>
    /// 添加金币数
    /// </summary>
    /// <param name="addNum"></param>
    public void AddCoin(long addNum)
    {
        long num;
        // If the stored text is not a number, TryParse leaves num at 0, so the result is just
        // addNum; stored 500 plus 20 becomes 520.
        long.TryParse(coinNum, out num);
        num += addNum;
        coinNum = num.ToString();
    }

    /// <summary>
    /// 消耗掉金币
    /// </summary>
    /// <param name="subNum"></param>
    public void SubCoin(long subNum)
    {
        long num;
        long.TryParse(coinNum, out num);
        num -= subNum;
        coinNum = num.ToString();
    }

    /// <summary>
    /// 每次开启游戏初始化时使用
    /// </summary>
    public void Init()
    {
        // On a fresh save this read creates the key and returns 1, so the login state resets only
        // on that first launch.
        if (isFirstOpen == 1)
        {
            todayHasGotPrize = false;
            loginDay = 0;
            lastLoginDay = "4/8/2020";
        }
    }

    public string GetCoinNum()
    {
        return ExchangeNumber.GetCoinNum(coinNum);
    }
}
