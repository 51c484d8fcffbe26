/*
 * Gives other code a loading-overlay toggle and a connectivity check. When the device is offline,
 * the check shows the no-network tips panel and returns false.
 */
using UnityEngine;

public class AdvertUI : MonoSingleton_OnlyGM<AdvertUI>
{
    public GameObject LoadingUI;
    public NoNetTips NoNetUI;

    public void ShowLoading(bool show)
    {
        LoadingUI.SetActive(show);
    }

    /// <summary>
    /// 检查网络没网显示连接网络
    /// </summary>
    /// <returns>ture 有网络 false 无网络</returns>
    public bool CheckNet()
    {
        if (!CheckInternet.isConnetInternet())
        {
            NoNetUI.ShowNoNetTips();
            return false;
        }
        return true;
    }
}
