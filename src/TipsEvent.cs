/*
 * Returns a tip to the object pool: ShowEnd returns the parent object, while CollectMySelf returns
 * this object itself.
 */
using UnityEngine;

public class TipsEvent : MonoBehaviour
{
    public void ShowEnd()
    {
        MonoSingleton_OnlyGM<GameObjectPool>.instance.CollectObject(transform.parent.gameObject);
    }

    public void CollectMySelf()
    {
        MonoSingleton_OnlyGM<GameObjectPool>.instance.CollectObject(gameObject);
    }
}
