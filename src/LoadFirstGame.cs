using UnityEngine;

/// <summary>
/// Sets up the tutorial (GameFirst scene). Items, power-ups and opponents come from FirstGameGuid's
/// steps.
/// </summary>
public class LoadFirstGame : MonoSingleton_OnlyGM<LoadFirstGame>
{
    void Awake()
    {
        Global.instance.IsFirstGame = true;
        StarConfig.LoadConfig();
    }

    public void StartGame()
    {
        Global global = Global.instance;
        global.IsStart = true;
        global.StartTime = Time.timeSinceLevelLoad;
        global.Player.StartStatus();
    }
}
