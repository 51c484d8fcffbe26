/*
 * Builds the scene's static layout and keeps its pickups circulating. LoadPrefabsWithList puts the
 * level's ground material and layout prefab in place. InitItem and InitBuff take pickups from the
 * object pool and scatter them with GetCreatPoint, which picks random points on the 140 x 100
 * field away from nearby colliders. The pickup handlers hide items, respawn buffs, and either pool
 * or respawn parts, with Resetobject re-placing a hidden object after 0.5 s; CreateParts and
 * CreatePartsAtPoint spawn new parts from the pool. Start caches the pool in _ObjPool, so the
 * methods that use _ObjPool depend on Start having run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class ItemManager : MonoSingleton_OnlyGM<ItemManager>
{
    /// <summary>
    /// 提供的物体列表
    /// </summary>
    public List<GameObject> objects = new List<GameObject>();//这里应该提供组的prefabs，然后根据ID获取，现已解决

    private GameObjectPool _ObjPool;
    public GameObject PartPrefabs;
    
    public GameObject RanDomPrefab;
    //生成的碎片的偏移量

    public GameObject Ground;

    public float PartOffset = 3;

    public int BuffMarginBorder = 5;//buff生成的时候生成的地方

    public int ItemMarginBorder = 5;//普通物体生成的时候生成的地方

    public int MaxNum = 300;//最大生成时的限制

    public int MaxBuff = 3;//最大生成的buff对象

    /// <summary>
    /// bug，每人执行一次0.5，
    /// </summary>
    WaitForSeconds SceondsDur = new WaitForSeconds(0.5f);



    void Start()
    {
        _ObjPool = GameObjectPool.instance;
    }

    public void LoadGround(int sceneIndex)
    {
        // Material path comes from the scene index; e.g. 2 loads ScenePrefab/2/Ground/Ground.
        Ground.GetComponent<MeshRenderer>().material = Resources.Load<Material>(string.Format("ScenePrefab/{0:G}/Ground/Ground",sceneIndex ));
    }

    /// <summary>
    /// 加载编辑器里面的资源
    /// </summary>
    /// <param name="nameList"></param>
    /// <param name="sceneIndex"></param>
    public void LoadPrefabsWithList(List<string> nameList, int sceneIndex)
    {
        // 加载地图
        LoadGround(sceneIndex);
        //自己加第二个的地形
        CreateScenenComplete(sceneIndex);
    }

    /// <summary>
    /// 加载场景第二部分，第一部分去掉了物体
    /// </summary>
    public Transform CreateScenenComplete(int sceneIndex)
    {
        GameObject TPrefab = Resources.Load<GameObject>(string.Format("ScenePrefab/SceneComplete/{0:G}", sceneIndex));
        // The layout is parented to this manager at the origin.
        return Instantiate(TPrefab, Vector3.zero, Quaternion.identity,transform).transform;
    }

    public void InitItem()
    {
        for (int i = 0; i < objects.Count; i++)
        {
            Item item = objects[i].GetComponent<Item>();
            // The int overload excludes MaxNum; e.g. MinNum 3 and MaxNum 6 give 3 to 5 copies.
            int num = Random.Range(item.MinNum, item.MaxNum);
            for (int j = 0; j < num; j++)
            {
                var obj = _ObjPool.CreateObject("SceneItem",objects[i], Vector3.zero, Quaternion.identity);
                obj.transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
                // Placed after creation because the free-spot search needs this resource's
                // CheckRadius.
                obj.transform.position = GetCreatPoint(obj.GetComponent<SceneResource>());
            }
        }
    }

    /// <summary>
    /// 初始化加速模块
    /// </summary>
    public void InitBuff()
    {
        for (int i = 0; i < MaxBuff; i++)
        {
            var obj = _ObjPool.CreateObject(RanDomPrefab.name , RanDomPrefab, Vector3.zero, Quaternion.identity);
            obj.transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
            obj.transform.position = GetCreatPoint(obj.GetComponent<SceneResource>());
        }
    }

    /// <summary>
    /// 单个的物品回收
    /// </summary>
    /// <param name="item"></param>
    public void CollectItem(GameObject item,bool create = false)
    {
        item.SetActive(false);
        item.GetComponent<SceneResource>().CleanTarget();
        if (create)
        {
            // With create, the item comes back 0.5 s later at a new free spot.
            StartCoroutine(Resetobject(item));
        }
    }

    public IEnumerator Resetobject(GameObject item,float y = 0)
    {
        // Cached 0.5 s wait, shared by all respawns.
        yield return SceondsDur;
        //这里等待0.5秒钟，
        item.GetComponent<SceneResource>().CleanTarget();
        item.transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
        item.transform.position = GetCreatPoint(item.GetComponent<SceneResource>(), y);
        // Activated only after it has been moved, so it never reappears in its old place.
        item.SetActive(true);
    }

    private Vector3 GetCreatPoint(SceneResource resobj, float y = 0)
    {
        Vector3 tempPoint = new Vector3(0, y, 0);
        // Integer bounds give whole-number coordinates: x from 5 to 134 and z from 5 to 94 with
        // the default margin.
        tempPoint.x = Random.Range(ItemMarginBorder, 140 - ItemMarginBorder);
        tempPoint.z = Random.Range(ItemMarginBorder, 100 - ItemMarginBorder);
        //一定范围内的碰撞体检查，这里不取Y是因为获取的范围必然在人后面
        int temnum = 50;
        // Up to 50 redraws; if every one of them is occupied, the last point is used anyway.
        while (CheckPointHasObject(tempPoint,resobj.CheckRadius) && temnum > 0)
        {
            tempPoint.x = Random.Range(ItemMarginBorder, 140 - ItemMarginBorder);
            tempPoint.z = Random.Range(ItemMarginBorder, 100 - ItemMarginBorder);
            temnum -= 1;
        }

        return tempPoint;
    }

    /// <summary>
    /// 检查该点附近是否有物体
    /// </summary>
    /// <param name="point"></param>
    /// <param name="radius">檢鼠半径</param>
    /// <returns></returns>
    private bool CheckPointHasObject(Vector3 point, float radius)
    {
        //这里所有对象不包含玩家
        return Physics.OverlapSphere(point, radius, 10 * 1024).Length != 0;
    }

    /// <summary>
    /// 火箭加速三种点回收
    /// </summary>
    /// <param name="buff"></param>
    public void CollectBuff(GameObject buff)
    {

        buff.SetActive(false);
        buff.GetComponent<SceneResource>().CleanTarget();
        // Buffs always respawn.
        StartCoroutine(Resetobject(buff));
    }

    /// <summary>
    /// 碎片回收
    /// </summary>
    /// <param name="item"></param>
    public void CollectPart(GameObject item,bool create = false)
    {
        item.GetComponent<SceneResource>().CleanTarget();
        if (!create)
        {
            _ObjPool.CollectObject(item);
        }
        else
        {
            // Hidden but kept out of the pool, so nobody else is handed it before it comes back
            // 0.5 s later at y = 0.5.
            item.SetActive(false);
            StartCoroutine(Resetobject(item, 0.5f));
        }
    }

    /// <summary>
    /// 创建碎片（死亡后创建）
    /// </summary>
    /// <param name="createPoint"></param>
    /// <param name="createNum"></param>
    public void CreateParts(Vector3 createPoint, int createNum)
    {
        for (int i = 0; i < createNum; i++)
        {
            // Each part lands within PartOffset of the point on x and z, e.g. a 6 x 6 square for
            // offset 3, and y stays the same.
            float px = Random.Range(-PartOffset, PartOffset);
            float pz = Random.Range(-PartOffset, PartOffset);
            GameObjectPool.instance.CreateObject(PartPrefabs.name, PartPrefabs, new Vector3(createPoint.x + px, createPoint.y, createPoint.z + pz), Quaternion.Euler(0, Random.Range(-179, 179), 0));
        }
    }

    /// <summary>
    /// 不偏移的
    /// </summary>
    /// <param name="createPoint"></param>
    public void CreatePartsAtPoint(Vector3 createPoint)
    {
        // Values 0 to 2 give 0.8, 3 to 6 give 1 and 7 to 9 give 1.2, a split of 30, 40 and 30
        // percent.
        int temdata = Random.Range(0, 10);
        float tempscale;
        if (temdata < 3)
        {
            tempscale = 0.8f;
        }
        else if(temdata < 7)
        {
            tempscale = 1f;
        }
        else
        {
            tempscale = 1.2f;
        }
        var obj = GameObjectPool.instance.CreateObject(PartPrefabs.name, PartPrefabs, new Vector3(createPoint.x, createPoint.y, createPoint.z), Quaternion.Euler(0, Random.Range(-179, 179), 0));
        obj.transform.localScale = new Vector3(tempscale, tempscale, tempscale);
    }
}
