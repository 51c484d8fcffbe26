/*
 * Forwards the player's current level, coin count and star count from GlobaldataManager to
 * JuLiangUN.SendInitInfo.
 */
using UnityEngine;

public class AdCall : MonoBehaviour
{
    public void SendInitInfo(string args)
    {
        JuLiangUN.Instance.SendInitInfo(Singleton<GlobaldataManager>.Instance.level, Singleton<GlobaldataManager>.Instance.coinNum, Singleton<GlobaldataManager>.Instance.starNum);
    }
}
