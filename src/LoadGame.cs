using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets up a match of the Game scene: enemy data, star table and map on load; the start on the
/// first touch.
/// </summary>
public class LoadGame : MonoSingleton_OnlyGM<LoadGame>
{
    void Awake()
    {
        Global.instance.IsFirstGame = false;
        StarConfig.LoadConfig();
        // Before EnemyManager.Start, which reads MaxEnemy.
        EnemyManager.instance.LoadData();
    }

    void Start()
    {
        StartCoroutine(LoadMap());
    }

    IEnumerator LoadMap()
    {
        // One frame, so that every Start (ItemManager's pool among them) has run.
        yield return null;
        int sceneLevel = Singleton<GlobaldataManager>.Instance.sceneLevel;
        ItemManager.instance.LoadPrefabsWithList(new List<string>(), sceneLevel);
        ItemManager.instance.InitItem();
        ItemManager.instance.InitBuff();
    }

    /// <summary>
    /// The first touch starts the clock, the player and the opponents.
    /// </summary>
    public void StartGame()
    {
        Global global = Global.instance;
        global.IsStart = true;
        global.StartTime = Time.timeSinceLevelLoad;
        global.Player.StartStatus();
        // Every opponent of the map at once; the mode's own limits decide how many appear.
        EnemyManager.instance.StartManager(true, EnemyManager.instance.MaxEnemy);
        UIManager.instance.GameInfo.CloseTips();
        global.SetAllCar();
        global.SetCarNum();
    }
}
