using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Art of the Game scenes: car models by car index from the scene, the rest loaded by name from
/// Resources.
/// </summary>
public class ResourceManager : MonoSingleton_OnlyGM<ResourceManager>
{
    // Car model prefabs by car index (at least 12; see EnemyManager.InitEnemys).
    public List<GameObject> CarModels = new List<GameObject>();
    // Name-label and off-screen marker colour of each skin.
    public Color[] SkinColors = { new Color(1, 0.3f, 0.3f), new Color(0.3f, 0.6f, 1), new Color(0.4f, 0.9f, 0.3f), new Color(1, 0.85f, 0.2f) };

    public GameObject GetModelInLevel(int index)
    {
        return CarModels[index];
    }

    public GameObject GetBoomModelInLeve(int index)
    {
        return Resources.Load<GameObject>("CarBoom/" + index);
    }

    /// <summary>
    /// Trail material by skin; 4 is the one of cars 2 and 5.
    /// </summary>
    public Material GetPathMat(int index)
    {
        return Resources.Load<Material>("PathMat/" + index);
    }

    public Material GetSkinMat(int carIndex, int skinIndex)
    {
        return Resources.Load<Material>(string.Format("CarMat/{0}_{1}", carIndex, skinIndex));
    }

    public Color GetSkinColor(int skinIndex)
    {
        return SkinColors[skinIndex];
    }

    /// <summary>
    /// A new boost effect under parent; its owner destroys it.
    /// </summary>
    public GameObject GetSpeedFx(Transform parent)
    {
        return Instantiate(Resources.Load<GameObject>("Fx/vfx_speedup"), parent, false);
    }

    public Sprite GetBuffCutDownIcon(string name)
    {
        return Resources.Load<Sprite>("BuffIcon/" + name);
    }
}
