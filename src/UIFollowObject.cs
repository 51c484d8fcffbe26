using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps UI objects (a car's name label) at this object's screen position.
/// </summary>
public class UIFollowObject : MonoBehaviour
{
    private List<Transform> _uiObjs = new List<Transform>();

    public void AddFollowUI(Transform uiObj)
    {
        _uiObjs.Add(uiObj);
    }

    public void ShowMyUIObj(bool show)
    {
        for (int i = 0; i < _uiObjs.Count; i++)
        {
            _uiObjs[i].gameObject.SetActive(show);
        }
    }

    void LateUpdate()
    {
        if (_uiObjs.Count == 0)
        {
            return;
        }
        // Screen point in canvas units, as BuffCutDown does.
        Vector3 p = MonoSingleton_OnlyGM<Global>.instance.MainCamera.WorldToScreenPoint(transform.position);
        p.x *= MonoSingleton_OnlyGM<Global>.instance.ScreenScalex;
        p.y *= MonoSingleton_OnlyGM<Global>.instance.ScreenScaley;
        p.z = 0;
        for (int i = 0; i < _uiObjs.Count; i++)
        {
            _uiObjs[i].localPosition = p;
        }
    }
}
