using UnityEngine;

/// <summary>
/// Singleton that lives on its own GameObject: the live one is found (as MonoSingleton_OnlyGM finds
/// it), or one is made and kept across scene loads.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance
    {
        get
        {
            T instance = MonoSingleton_OnlyGM<T>.Instance;
            if (instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                instance = go.AddComponent<T>();
            }
            return instance;
        }
    }
}
