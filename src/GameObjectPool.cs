using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of scene objects by key: a collected object is hidden and handed out again for the same
/// key instead of a new copy.
/// </summary>
public class GameObjectPool : MonoSingleton_OnlyGM<GameObjectPool>
{
    private Dictionary<string, List<GameObject>> _idle = new Dictionary<string, List<GameObject>>();
    private Dictionary<GameObject, string> _keys = new Dictionary<GameObject, string>();

    /// <summary>
    /// An idle object of that key (or a new copy of prefab), placed and active.
    /// </summary>
    public GameObject CreateObject(string key, GameObject prefab, Vector3 pos, Quaternion rot)
    {
        GameObject go = TakeIdle(key, pos, rot);
        if (go == null)
        {
            return NewObject(key, prefab, pos, rot);
        }
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// As CreateObject, but left inactive for the caller to set up and turn on.
    /// </summary>
    public GameObject CreateObjectWithNoActivity(string key, GameObject prefab, Vector3 pos, Quaternion rot)
    {
        GameObject go = TakeIdle(key, pos, rot);
        if (go == null)
        {
            go = NewObject(key, prefab, pos, rot);
            go.SetActive(false);
        }
        return go;
    }

    GameObject TakeIdle(string key, Vector3 pos, Quaternion rot)
    {
        List<GameObject> list;
        if (!_idle.TryGetValue(key, out list))
        {
            return null;
        }
        while (list.Count > 0)
        {
            GameObject go = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            // Skips copies destroyed while idle.
            if (go != null)
            {
                go.transform.position = pos;
                go.transform.rotation = rot;
                return go;
            }
        }
        return null;
    }

    GameObject NewObject(string key, GameObject prefab, Vector3 pos, Quaternion rot)
    {
        // Placed on instantiation, so its Awake/OnEnable already see the position.
        GameObject go = Instantiate(prefab, pos, rot);
        _keys[go] = key;
        return go;
    }

    /// <summary>
    /// Hides the object and makes it idle again, after delay seconds. Objects not made here are
    /// only hidden.
    /// </summary>
    public void CollectObject(GameObject go, float delay = 0)
    {
        if (delay > 0)
        {
            StartCoroutine(CollectDelay(go, delay));
            return;
        }
        if (go == null)
        {
            return;
        }
        go.SetActive(false);
        string key;
        if (!_keys.TryGetValue(go, out key))
        {
            return;
        }
        List<GameObject> list;
        if (!_idle.TryGetValue(key, out list))
        {
            list = new List<GameObject>();
            _idle.Add(key, list);
        }
        // Collecting twice must not hand the object out twice.
        if (!list.Contains(go))
        {
            list.Add(go);
        }
    }

    IEnumerator CollectDelay(GameObject go, float delay)
    {
        yield return new WaitForSeconds(delay);
        CollectObject(go);
    }
}
