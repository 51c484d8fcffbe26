using UnityEngine;

/// <summary>
/// Singleton of an object placed in the scene. It is found on first use and cached; after a scene
/// load the destroyed one reads as null and the new scene's object is found. No Awake is used here,
/// so subclasses are free to declare their own.
/// </summary>
public class MonoSingleton_OnlyGM<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    // The same instance under the lower-case name that many scripts use.
    public static T instance
    {
        get { return Instance; }
    }
}
