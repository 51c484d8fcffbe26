/*
 * Spawns effects through the shared object pool, using each prefab's name as the pool key. Each
 * instance is handed straight back to CollectObject with a second argument of 1, or 3 for the
 * death effect.
 */
using UnityEngine;

public class EffectManager : MonoSingleton_OnlyGM<EffectManager>
{
    public GameObject CrashEffect;
    public GameObject DieEffect;
    public GameObject BuffEffect;
    public GameObject PartEffect;

    public void CreateCrashEffect(Vector3 position, Quaternion qt)
    {
        // Raises the crash effect one unit above the given point, while buff and part effects are
        // placed at a fixed height of 1.
        position.y++;
        GameObject effectObj = MonoSingleton_OnlyGM<GameObjectPool>.instance.CreateObject(CrashEffect.name, CrashEffect, position, qt);
        MonoSingleton_OnlyGM<GameObjectPool>.instance.CollectObject(effectObj, 1);
    }
    public void CreateBuffEffect(Vector3 position, Quaternion qt)
    {
        position.y = 1;
        GameObject effectObj = MonoSingleton_OnlyGM<GameObjectPool>.instance.CreateObject(BuffEffect.name, BuffEffect, position, qt);
        MonoSingleton_OnlyGM<GameObjectPool>.instance.CollectObject(effectObj, 1);
    }
    public void CreateEatPartEffect(Vector3 position, Quaternion qt)
    {
        position.y = 1;
        GameObject effectObj = MonoSingleton_OnlyGM<GameObjectPool>.instance.CreateObject(PartEffect.name, PartEffect, position, qt);
        MonoSingleton_OnlyGM<GameObjectPool>.instance.CollectObject(effectObj, 1);
    }
    public void CreateDieEffect(Vector3 posistion, Quaternion qt)
    {
        GameObject effectObj = MonoSingleton_OnlyGM<GameObjectPool>.instance.CreateObject(DieEffect.name, DieEffect, posistion, qt);
        MonoSingleton_OnlyGM<GameObjectPool>.instance.CollectObject(effectObj, 3);
    }
}
