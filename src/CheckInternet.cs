using UnityEngine;

public static class CheckInternet
{
    /// <summary>
    /// True when the device has any network.
    /// </summary>
    public static bool isConnetInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
