// Stand-in for the JuLiang analytics SDK: prints each event and its values on one line.
using UnityEngine;

public class JuLiangUN
{
    public static readonly JuLiangUN Instance = new JuLiangUN();

    static void Send(string evt, params object[] values)
    {
        Debug.Log("[analytics] " + evt + " " + string.Join(" ", values));
    }

    public void SendStartPlay(string scene, string level) { Send("SendStartPlay", scene, level); }
    public void SendGetCoins(string kind, string reason, string amount) { Send("SendGetCoins", kind, reason, amount); }
    public void SendLevelUp(string prize, int from, int to, string kind) { Send("SendLevelUp", prize, from, to, kind); }
    public void SendAdShow(string adType, string place) { Send("SendAdShow", adType, place); }

    public void SendEndPlay(string scene, string level, string result, int useTime, int rank, int kill, int star, int length, int dieTime, string coin)
    {
        Send("SendEndPlay", scene, level, result, useTime, rank, kill, star, length, dieTime, coin);
    }

    public void SendInitInfo(int level, string coin, int star) { Send("SendInitInfo", level, coin, star); }

    // The SDK's native side at game start: it hands the player info request to the AdCall object.
    public static void StandInNativeStart()
    {
        var adCall = GameObject.Find("AdCall");
        if (adCall != null) adCall.SendMessage("SendInitInfo", "");
    }
}
