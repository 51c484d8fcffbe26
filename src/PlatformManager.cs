/*
 * Runs the idle car-merging garage: up to 18 cars sit in fixed slots on a spinning platform, earn
 * coins every tick and are merged pairwise into the next level. Awake builds the slot table and
 * one object pool per car prefab, then restores saved cars. Purchases (manual or the timed
 * auto-buy) claim a random free slot, drop the car in and queue a merge pass. AutoUpgradeCar sorts
 * cars by level, merges the first equal pair, or duplicates the lowest car when the garage is
 * full, and chains itself until nothing is left to merge. After each merge or purchase, the slot
 * layout is written back to GlobaldataManager.userCarPosInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Util;
using Newtonsoft.Json;
using Newtonsoft.Json;

public class PlatformManager : MonoBehaviour
{
    /// <summary>
    /// Turntable that Start spins around its local Y axis forever.
    /// </summary>
    public Transform platform;
    //小车的容器父节点
    public Transform carRoot;
    //合成车时候的光团特效
    public GameObject effectGo;
    //底座的车牌显示
    public MeshRenderer plateNumber;
    //已经购买的车
    public List<Car> carList;
    //每个等级的车的对象池
    public List<ComponentPool<Car>> carPoolList;
    //车的预制体
    public List<Car> carPrefabList;
    //当前选中的小车等级
    public int curLevel;
    //当前平台解锁的最高级别的车
    public int maxLevel;
    //购买的车掉落起始高度
    private float _dropStartH = 1.5f;
    //购买的车降落最终座标高度
    private float _dropEndH = 0.163f;
    //中心点的座标
    private Vector3 midPos = new Vector3(-0.07f, 0.163f, 0.037f);
    //车的起始位置
    private Vector3[] _carInitPosArray;
    //车的旋转角度偏移值
    private Vector3[] _carRotationArray;
    /// <summary>
    /// Divisor applied to the merge tween durations only while _isSpeedUp is set; SpeedUP raises it
    /// by one per call. At the default 4, moving to the centre takes 3 / 4 = 0.75 instead of 3.
    /// </summary>
    private float _speed = 4f;
    //车合并相关
    private float _toMidSpeed = 3f,
        _dropSpeed = 1f;
    //加速开启标志
    private bool _isSpeedUp = false;    //是否开启加速
    /// <summary>
    /// Re-entry guard for AutoUpgradeCar: set when a merge starts and cleared only in the final
    /// drop callback, so purchases arriving mid-animation do not start a second merge on the same
    /// cars.
    /// </summary>
    private bool _isComposing = false;
    //TransformInfo数组
    private TransformInfo[] _tInfoArray;
    //列出没有使用的TransformInfo类
    private List<TransformInfo> _notUsedTinfoList;
    //商店各个内容的实例化根节点
    public Transform shopItemRoot;
    //初始化一些列属性
    private void Awake()
    {
        // Scratch list refilled by _GetNotBeUsedPos on every call instead of allocating a new list
        // each time.
        _notUsedTinfoList = new List<TransformInfo>();
        // Awake runs before OnEnable, so slots, pools and restored cars already exist when
        // OnEnable schedules callbacks and resumes car tweens.
        _Init();
    }
    //开始为平台做动画
    void Start()
    {
        //不断旋转
        platform.DOLocalRotate(new Vector3(0, 360, 0), 20f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        // maxLevel is zero-based, so the plate and level display always show maxLevel + 1.
        maxLevel = GlobaldataManager.Instance.level;
        ChangePlateNum(maxLevel + 1);

    }
    //开启自动购买功能
    void OnEnable()
    {
        // Registers three repeating callbacks with the Scheduler; OnDisable removes the same
        // three, so these two methods must stay paired.
        MonoSingleton<Scheduler>.Instance.Run(_AutoBuy, 5, 5);
        MonoSingleton<Scheduler>.Instance.Run(_AddProfitPerSecond, 1, 1);
        MonoSingleton<Scheduler>.Instance.Run(MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.ShowEveryProfit, 5, 5);
        // Resumes the tweens that OnDisable paused, so drops and merge animations continue where
        // they stopped.
        for(int i = 0; i < carList.Count; i++)
        {
            carList[i].transform.DOPlay();
        }

    }
    //关闭自动购买功能   不然时候切换面板的时候操作依然会影响
    void OnDisable()
    {
        if (this.gameObject != null)
        {
            MonoSingleton<Scheduler>.Instance.Unschedule(_AutoBuy);
            MonoSingleton<Scheduler>.Instance.Unschedule(_AddProfitPerSecond);
            MonoSingleton<Scheduler>.Instance.Unschedule(MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.ShowEveryProfit);
        }
        for(int i = 0; i < carList.Count; i++)
        {
            carList[i].transform.DOPause();
        }
    }
    //秒产收益
    void _AddProfitPerSecond()
    {
        // Income for one tick is the sum of every car's profit; an empty garage adds 0.
        GlobaldataManager.Instance.AddCoin(GetProfitPerSecond());
        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.SetCoinText();

        JuLiangUN.Instance.SendGetCoins("coin", "cheku_meimiao_shouyi", GetProfitPerSecond().ToString());
    }
    //自动购买功能
    void _AutoBuy()
    {
        //如果等级低于6级 只购买最低等级的车
        //系统购买更高等级的车的概率
        int level = 0, mxlevel = 0, mnlevel = 0;
        // Below level 6 only level-0 cars are bought. Otherwise, for maxLevel 10: mnlevel = 0 and
        // mxlevel = 6; a roll under 40 buys level 0, under 80 buys level 1, and the rest buy a
        // level from 2 to 6.
        if (maxLevel < 6)
        {
            level = 0;
        }
        else
        {
            mnlevel = maxLevel - 11 < 0 ? 0 : maxLevel - 11;
            mxlevel = maxLevel - 4 < 0 ? 0 : maxLevel - 4;
            int temp = UnityEngine.Random.Range(0, 100);
            //level最低一等级  以此类推
            if (temp < 40)
            {
                level = mnlevel;
            }
            else if (temp < 80)
            {
                level = mnlevel + 1;

            }
            else
            {
                // The integer Random.Range excludes its upper bound, hence mxlevel + 1. At
                // maxLevel 6, mxlevel is 2, so this always yields 2.
                level = UnityEngine.Random.Range(mnlevel + 2, mxlevel + 1);
            }
        }

        // The chosen level is used directly as a pool index, so it must be below
        // carPrefabList.Count.
        BuyCar(level);
    }

    //初始化信息
    void _Init()
    {
        //车的初始位置 18个底座的角度都一样  不能直接设置车的角度  那样车会不断增加角度而出错
        _carInitPosArray = new Vector3[]{
            new Vector3(-0.684f,0.163f,1.126f),
            new Vector3(-1.028f,0.163f,0.835f),
            new Vector3(-1.263f,0.163f,0.452f),
            new Vector3(-1.358f,0.163f,0.009f),
            new Vector3(-1.289f,0.163f,-0.442f),
            new Vector3(-1.097f,0.163f,-0.867f),
            new Vector3(-0.74f,0.163f,-1.177f),
            new Vector3(-0.298f,0.163f,-1.346f),
            new Vector3(0.179f,0.163f,-1.369f),
            new Vector3(0.644f,0.163f,-1.231f),
            new Vector3(1.04f,0.163f,-0.937f),
            new Vector3(1.284f,0.163f,-0.505f),
            new Vector3(1.352f,0.163f,-0.02f),
            new Vector3(1.27f,0.163f,0.459f),
            new Vector3(1.039f,0.163f,0.887f),
            new Vector3(0.658f,0.163f,1.188f),
            new Vector3(0.208f,0.163f,1.358f),
            new Vector3(-0.267f,0.163f,1.326f)
        };
        // Rotations step by -20 degrees across the 18 slots (150.598 down to -189.402), one full
        // turn, matching the ring of positions above.
        _carRotationArray = new Vector3[]{
            new Vector3(0,150.598f,0),
            new Vector3(0,130.598f,0),
            new Vector3(0,110.598f,0),
            new Vector3(0,90.598f,0),
            new Vector3(0,70.598f,0),
            new Vector3(0,50.598f,0),
            new Vector3(0,30.598f,0),
            new Vector3(0,10.598f,0),
            new Vector3(0,-9.402f,0),
            new Vector3(0,-29.402f,0),
            new Vector3(0,-49.402f,0),
            new Vector3(0,-69.402f,0),
            new Vector3(0,-89.402f,0),
            new Vector3(0,-109.402f,0),
            new Vector3(0,-129.402f,0),
            new Vector3(0,-149.402f,0),
            new Vector3(0,-169.402f,0),
            new Vector3(0,-189.402f,0)
        };
        //对象池数组初始化
        _tInfoArray = new TransformInfo[18];
        // One pool per prefab; the list index is the car level, so a merge from level n draws from
        // pool n + 1.
        carPoolList = new List<ComponentPool<Car>>();
        curLevel = 0;
        for (int i = 0; i < carPrefabList.Count; i++)
        {
            //使用对象池存储小车的实例化对象
            carPoolList.Add(ComponentPool<Car>.Create(carPrefabList[i]));

        }
        // Must run after both arrays exist, because Tset copies them into _tInfoArray and then
        // restores saved cars into those slots.
        Tset();
        // Shows shop entries 0 through the saved level.
        ShowShopItem(GlobaldataManager.Instance.level);

    }
    //T的具体信息
    void Tset()
    {
        // Slot count comes from the position array; the rotation array and _tInfoArray need at
        // least as many entries.
        for (int i = 0; i < _carInitPosArray.Length; i++)
        {
            //初始化信息赋值
            _tInfoArray[i] = new TransformInfo();
            _tInfoArray[i].pos = _carInitPosArray[i];
            _tInfoArray[i].angle = _carRotationArray[i];
            _tInfoArray[i].beUsed = 0;
        }

        // Order matters: LoadUserCar indexes _tInfoArray, so the slots must be filled first.
        ShowProfit();
        LoadUserCar();
    }
    //加速  不停的设置动画的播放帧率  播放会快点
    void Update()
    {
        // Animator speed is set on every frame; 4 and 1 are fixed and do not follow _speed.
        if (_isSpeedUp)
        {
            for (int i = 0; i < carList.Count; i++)
            {
                carList[i].anim.speed = 4;
            }
        }
        else
        {
            for (int i = 0; i < carList.Count; i++)
            {
                carList[i].anim.speed = 1;
            }
        }
    }
    //自动合并功能
    public void AutoUpgradeCar()
    {
        // No merge while the garage is hidden; the tweens it would start are paused by OnDisable
        // anyway.
        if (!this.gameObject.activeInHierarchy)
            return;
        if (_isComposing)
        {
            return;
        }
        //是否开启加速
        float speed_1, speed_2;
        if (_isSpeedUp)
        {
            // Tween durations are divided, so a larger _speed makes the merge faster.
            speed_1 = _toMidSpeed / _speed;
            speed_2 = _dropSpeed / _speed;
        }
        else
        {
            speed_1 = _toMidSpeed;
            speed_2 = _dropSpeed;
        }

        bool hasSame = false;
        // Set before any tween starts; every exit path either clears it or leaves it to the last
        // drop callback.
        _isComposing = true;
        //将已选小车排序
        carList.Sort(delegate (Car it1, Car it2)
        {
            // Ascending by level, so cars of equal level become neighbours and the lowest pair is
            // found first.
            if (it1.level == it2.level)
                return 0;
            else if (it1.level < it2.level)
                return -1;
            else
                return 1;
        });
        //遍历
        for (int i = 0; i < carList.Count - 1; i++)
        {
            // Only the first matching neighbour pair is merged per pass; later pairs wait for the
            // chained call.
            if (carList[i].level == carList[i + 1].level)
            {
                // Level 39 is treated as the cap, so a top-level pair is never merged; the
                // full-garage fallback below skips a garage whose lowest car is at the cap.
                if (carList[i].level >= 39)
                {
                    hasSame = false;
                    break;
                }
                hasSame = true;
                // Captured before the tweens because the callback runs later, after carList has
                // changed.
                int poolIndex = carList[i].level;
                Car tmp_1 = carList[i];
                Car tmp_2 = carList[i + 1];
                //将两辆车移到中心位置
                carList[i].transform.DOLocalMove(midPos, speed_1);
                // Both moves share the same duration, so only the second one's completion triggers
                // the merge.
                carList[i + 1].transform.DOLocalMove(midPos, speed_1).onComplete = delegate ()
                {
                    // Shows the merged level in the same plus-one display numbering used for
                    // maxLevel.
                    MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.ShowGetPrize(tmp_1.level + 1 + 1);
                    Vector3 pos = tmp_1.tInfo.pos;
                    //更改池子
                    var item = carPoolList[poolIndex + 1].Spawn();
                    foreach (Transform tf in item.GetComponentsInChildren<Transform>())
                    {
                        tf.gameObject.layer = 14;
                    }
                    item.transform.parent = carRoot;
                    item.transform.localScale = tmp_1.tInfo.scale;
                    item.transform.localPosition = tmp_1.transform.position;
                    item.transform.localEulerAngles = tmp_1.tInfo.angle;
                    // The new car takes over tmp_1's slot, so that slot stays marked used and only
                    // tmp_2's slot is freed below.
                    item.tInfo = tmp_1.tInfo;

                    // Level 39 is the cap; the guard above already stops pairs at 39, so this only
                    // limits the value.
                    item.level = (poolIndex + 1) > 39 ? 39 : (poolIndex + 1);
                    item.SetProfit();

                    // A new record level refreshes the plate, the global level, the level UI, the
                    // shop and the new-car popup.
                    if (item.level > maxLevel)
                    {
                        maxLevel = item.level;
                        ChangePlateNum(maxLevel + 1);
                        GlobaldataManager.Instance.level = maxLevel;
                        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.SetLevelInfo(maxLevel + 1);
                        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.SetShopItems();
                        MonoSingleton_OnlyGM<MyGameManager>.Instance.tpMgr.ShowNewcar(maxLevel);
                        ShowShopItem(maxLevel);
					}

                    carList.Add(item);
                    //释放掉重叠的两个小车  并将池子中的item设置为null
                    int index_1 = _FindTinfoIndex(tmp_2.tInfo);
                    _tInfoArray[index_1].beUsed = 0;
                    carList.Remove(tmp_1);
                    carList.Remove(tmp_2);
                    // Both old cars return to the pool of their shared level.
                    carPoolList[poolIndex].Despawn(tmp_1);
                    carPoolList[poolIndex].Despawn(tmp_2);
                    ShowProfit();
                      // Saved before the landing animation, so the save already holds the merged
                      // state if play stops mid-animation.
                      SaveUserCars();
                    effectGo.SetActive(true);

                    float localEy = item.transform.localEulerAngles.y;
                    //让生产出的小车旋转一个圈
                    item.transform.DOLocalRotate(new Vector3(0, localEy - 360, 0), speed_2, RotateMode.FastBeyond360);

                    // A zero-duration tween lifts the car to drop height; its completion starts
                    // the eased fall back to the slot.
                    item.transform.DOLocalMoveY(_dropStartH, 0).onComplete = delegate ()
                    {
                        item.transform.DOLocalMove(pos, speed_2).SetEase(Ease.InQuad).onComplete = delegate ()
                        {
                            // The landing ends this merge and immediately looks for the next pair,
                            // so merges cascade one after another.
                            _isComposing = false;
                            AutoUpgradeCar();
                            effectGo.SetActive(false);
                        };
                    };

                };
                // Stops after starting one merge; the rest is driven by the callback chain.
                break;
            }
        }
        //如若没有重叠的小车模式  则还是不进行操作
        if (!hasSame)
        {
            //如果超过18位置  则迎面对向最左边的第一个
            if (carList.Count >= 18 && carList[0].level < 39)
            {
                // After sorting, index 0 is the lowest-level car, which is merged with a fresh
                // copy of itself.
                Car tmp_1 = carList[0];
                // The copy takes no slot and is never added to carList; it only appears as the
                // falling partner and is despawned after the merge.
                Car tmp_2 = carPoolList[tmp_1.level].Spawn();
                tmp_2.transform.parent = carRoot;
                tmp_2.transform.localScale = tmp_1.tInfo.scale;
                tmp_2.transform.localPosition = tmp_1.transform.position;
                tmp_2.transform.localEulerAngles = tmp_1.tInfo.angle;
                foreach (Transform tf in tmp_2.GetComponentsInChildren<Transform>())
                {
                    tf.gameObject.layer = 14;
                }

                tmp_2.level = tmp_1.level;
                tmp_2.SetProfit();
                // Snaps the copy to the centre, lifts it to drop height, then lowers it over the
                // same time tmp_1 takes to reach the centre.
                tmp_2.transform.DOLocalMove(midPos, 0);
                tmp_2.transform.DOLocalMoveY(_dropStartH, 0);
                tmp_2.transform.DOLocalMoveY(_dropEndH, speed_1);
                //将车移到中间
                tmp_1.transform.DOLocalMove(midPos, speed_1).onComplete = delegate ()
                {
                    // Same upgrade steps as a pair merge, except only tmp_1 held a slot, so no
                    // slot is freed.
                    MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.ShowGetPrize(tmp_1.level + 1 + 1);
                    Vector3 pos = tmp_1.tInfo.pos;
                    //更改池子
                    var item = carPoolList[tmp_1.level + 1].Spawn();
                    foreach (Transform tf in item.GetComponentsInChildren<Transform>())
                    {
                        tf.gameObject.layer = 14;
                    }
                    item.transform.parent = carRoot;
                    item.transform.localScale = tmp_1.tInfo.scale;
                    item.transform.localPosition = tmp_1.transform.position;
                    item.transform.localEulerAngles = tmp_1.tInfo.angle;
                    item.tInfo = tmp_1.tInfo;

                    item.level = (tmp_1.level + 1) > 39 ? 39 : (tmp_1.level + 1);
                    item.SetProfit();

                    if (item.level > maxLevel)
                    {
                        maxLevel = item.level;
                        ChangePlateNum(maxLevel + 1);
                        GlobaldataManager.Instance.level = maxLevel;
                        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.SetLevelInfo(maxLevel + 1);
                        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.SetShopItems();
                        MonoSingleton_OnlyGM<MyGameManager>.Instance.tpMgr.ShowNewcar(maxLevel);
                        ShowShopItem(maxLevel);
					}
                
                    carList.Add(item);
                    //释放掉重叠的两个小车  并将池子中的item设置为null
                    carList.Remove(tmp_1);
                    // tmp_1.level is unchanged at this point, so both cars go back to the pool
                    // they came from.
                    carPoolList[tmp_1.level].Despawn(tmp_1);
                    carPoolList[tmp_1.level].Despawn(tmp_2);
                    ShowProfit();
                    //预防车出错  每次合并都保存数据到本地
                    SaveUserCars();
                    effectGo.SetActive(true);

                    float localEy = item.transform.localEulerAngles.y;
                    //让生产出的小车旋转一个圈
                    item.transform.DOLocalRotate(new Vector3(0, localEy - 360, 0), speed_2, RotateMode.FastBeyond360);

                    item.transform.DOLocalMoveY(_dropStartH, 0).onComplete = delegate ()
                    {
                        item.transform.DOLocalMove(pos, speed_2).SetEase(Ease.InQuad).onComplete = delegate ()
                        {
                            _isComposing = false;
                            AutoUpgradeCar();
                            effectGo.SetActive(false);
                        };
                    };

                };
            }
            else
            {
                // No pair and no full garage: the merge chain ends here.
                _isComposing = false;
                return;
            }
        }
    }
    //改变车牌面板上的数字  加载对应数字的贴图
    public void ChangePlateNum(int level)
    {

        // Textures are named by number under Resources/MaterialTexture; for level 5 the path is
        // "MaterialTexture/5".
        Texture tmp = Resources.Load<Texture>("MaterialTexture/" + level) as Texture;
        // A missing texture only logs, and the plate keeps its previous number.
        if (tmp == null)
        {
            Debug.LogError("this Texture " + level + "  is not exit");
            return;
        }
        plateNumber.materials[0].SetTexture("_MainTex", tmp);


    }
    //设置是否开启加速按钮
    public void OpenSpeedUp(bool b)
    {
        _isSpeedUp = b;
    }

    //获得秒产值
    public long GetProfitPerSecond()
    {
        // Summed as long, so large per-car profits can add up without overflowing int.
        long profitPerSecond = 0;
        for (int i = 0; i < carList.Count; i++)
        {
            profitPerSecond += carList[i].profit;
        }
        return profitPerSecond;
    }
    //根据秒产值刷新文本
    public void ShowProfit()
    {
        // ExchangeNumber formats the total before the per-second suffix is appended.
        MonoSingleton_OnlyGM<MyGameManager>.Instance.gMgr.curProfitTxt.text = ExchangeNumber.GetCoinNum(this.GetProfitPerSecond().ToString()) + "/秒";
    }
    //自动购买一辆当前等级的车
    void _AutoBuyCar()
    {
        // Same steps as BuyCar, but the level comes from curLevel and there is no merge pass or
        // save afterwards.
        TransformInfo tInfo = _GetNotBeUsedPos();
        if (tInfo != null)
        {
            tInfo.beUsed = 1;
            var item = carPoolList[curLevel].Spawn();
            foreach (Transform tf in item.GetComponentsInChildren<Transform>())
            {
                tf.gameObject.layer = 14;
            }
            item.transform.parent = carRoot;
            item.transform.localScale = tInfo.scale;
            item.transform.localPosition = tInfo.pos;
            item.transform.localEulerAngles = tInfo.angle;
            item.tInfo = tInfo;
            item.level = curLevel;
            item.SetProfit();

            carList.Add(item);
            //从某个高度掉下来  模拟重力下落
            item.transform.DOLocalMoveY(_dropStartH, 0).onComplete = () =>
            {
                item.transform.DOLocalMoveY(_dropEndH, _dropSpeed);
            };
            ShowProfit();
        }
        else
        {
            Debug.Log("No Enough Space!");
        }
    }
    /// <summary>
    /// 查找变换信息在数组中的索引
    /// </summary>
    /// <returns>The index.</returns>
    /// <param name="t">要查找的变换信息</param>
    int _FindTinfoIndex(TransformInfo t)
    {
        // Linear search over the 18 slots using TransformInfo.Equal.
        for (int i = 0; i < _tInfoArray.Length; i++)
        {
            if (TransformInfo.Equal(_tInfoArray[i], t))
                return i;
        }
        // When nothing matches, callers go on to use slot 0.
        Debug.LogError("Can't Find This！Is Anything Wrong?");
        return 0;
    }
    //TransformInfo  表示的是小车没有被使用的小车位置  不一定是位置  还有旋转角度，以及是否被使用
    TransformInfo _GetNotBeUsedPos()
    {
        // Rebuilt on every call because slots are freed and claimed between calls.
        _notUsedTinfoList.Clear();
        //依旧是将未被使用的小车t存放到数组中
        for (int i = 0; i < _tInfoArray.Length; i++)
        {
            if (_tInfoArray[i].beUsed == 0)
            {
                _notUsedTinfoList.Add(_tInfoArray[i]);
            }
        }
        //判空
        if (_notUsedTinfoList.Count == 0)
        {
            return null;
        }
        // A uniform random pick among free slots, so purchases land in scattered positions.
        return _notUsedTinfoList[UnityEngine.Random.Range(0, _notUsedTinfoList.Count)];
    }
    //购买功能
    public void BuyCar(int level)
    {
        //获得一个可用的座位
        //首先从未被使用的数据池拿一个座位出来  然后交给购买的车
        TransformInfo tInfo = _GetNotBeUsedPos();
        
        if (tInfo != null)
        {
            // Claimed at once, so a second purchase in the same frame cannot get the same slot.
            tInfo.beUsed = 1;
            var item = carPoolList[level].Spawn();
            
            foreach (Transform tf in item.GetComponentsInChildren<Transform>())
            {
                tf.gameObject.layer = 14;
            }
            item.transform.parent = carRoot;
            item.transform.localScale = tInfo.scale;
            item.transform.localPosition = tInfo.pos;
            item.transform.localEulerAngles = tInfo.angle;
            item.tInfo = tInfo;
            item.level = level;
            item.SetProfit();
			
            carList.Add(item);
			
            //从某个高度掉下来  模拟重力下落
            item.transform.DOLocalMoveY(_dropStartH, 0).onComplete = () =>
            {
                item.transform.DOLocalMoveY(_dropEndH, _dropSpeed);
            };
            ShowProfit();

            // A single merge pass after a delay of one more than the drop duration.
            MonoSingleton<Scheduler>.Instance.RunOnce(() =>
            {
                AutoUpgradeCar();
            }, _dropSpeed + 1);
            //预防车出错  每次购买都保存数据到本地
            SaveUserCars();

        }
        else
        {
            // With no free slot, nothing is bought; a merge is tried instead, which can also
            // duplicate the lowest car when all 18 slots are taken.
            AutoUpgradeCar();
        }
    }
    //根据限定的等级来显示界面
    public void ShowShopItem(int maxlevel)
    {
        for (int i = 0; i < shopItemRoot.childCount; i++)
        {
            // Children are ordered by level: for maxlevel 3, children 0 to 3 are shown and the
            // rest are hidden.
            if (i <= maxlevel)
            {
                shopItemRoot.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                shopItemRoot.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    //加速
    public void SpeedUP()
    {
        // Takes effect at the next merge, and only while speed-up is on.
        _speed += 1f;
    }
    //保存数据   当前平台的小车的位置信息  包含等级信息
    public void SaveUserCars()
    {
        // Each entry is keyed by slot index and formatted "used,carIndex,skinIndex".
        string infoStr;
        int index;
        int carIndex;
        int skinIndex;
        int boolstatus;
        //获得有关小车位置信息的数据
        Dictionary<int, string> tmp = GlobaldataManager.Instance.userCarPosInfo;
        //遍历到目前已经购买的小车
        for (int i = 0; i < carList.Count; i++)
        {
            //获得小车的自身信息
            index = _FindTinfoIndex(carList[i].tInfo);
            // For a car in slot 5 with carIndex 7 and skin 2, the entry becomes tmp[5] = "1,7,2".
            carIndex = carList[i].carIndex;
            skinIndex = carList[i].skinIndex;
            boolstatus = _tInfoArray[index].beUsed;
            infoStr = boolstatus + "," + carIndex + "," + skinIndex;
            tmp[index] = infoStr;
        }
        //get all not beUsed
        _notUsedTinfoList.Clear();
        // Every free slot is overwritten with "0,0,0", so merged-away cars do not come back on
        // load.
        for (int i = 0; i < _tInfoArray.Length; i++)
        {
            if (_tInfoArray[i].beUsed == 0)
            {
                tmp[i] = "0,0,0";
            }
        }

        // Writes back the same dictionary that was edited in place.
        GlobaldataManager.Instance.userCarPosInfo = tmp;

    }
    //加载小车数据
    public void LoadUserCar()
    {
        string[] infoStr;
        int carIndex = 0;
        int skinIndex = 0;
        foreach (var item1 in GlobaldataManager.Instance.userCarPosInfo)
        {

            // Only entries whose first field is "1" are rebuilt; the key must be a valid slot
            // index below 18.
            infoStr = item1.Value.Split(',');
            //从0开始
            if (infoStr[0] == "1")
            {
                carIndex = int.Parse(infoStr[1]);
                skinIndex = int.Parse(infoStr[2]);
                // The car comes from MyGameManager by car and skin index rather than from this
                // class's level pools.
                var item = MonoSingleton_OnlyGM<MyGameManager>.Instance.GetCar(carIndex, skinIndex);
                foreach (Transform tf in item.GetComponentsInChildren<Transform>())
                {
                    tf.gameObject.layer = 14;
                }
                item.transform.parent = carRoot;
                item.transform.localScale = _tInfoArray[item1.Key].scale;
                item.transform.localPosition = _tInfoArray[item1.Key].pos;
                item.transform.localEulerAngles = _tInfoArray[item1.Key].angle;
                item.tInfo = _tInfoArray[item1.Key];
                // Marks the slot taken so random purchases skip it.
                _tInfoArray[item1.Key].beUsed = 1;
                item.SetProfit();
                carList.Add(item);
                //从某个高度掉下来  模拟重力下落
                item.transform.DOLocalMoveY(_dropStartH, 0).onComplete = () =>
                {
                    item.transform.DOLocalMoveY(_dropEndH, _dropSpeed);
                };

                ShowProfit();

            }
        }
        // After all saved cars are placed, one merge pass is queued in case the save holds cars of
        // equal level.
        MonoSingleton<Scheduler>.Instance.RunOnce(() =>
        {
            AutoUpgradeCar();
        }, _dropSpeed + 1);
    }
}
