/*
 * One segment of a character's drawn trail: a sprite whose size and material can be set, plus a
 * distance counter used while the point is the head. HeadChangeDistance adds the distance
 * travelled, and once the total passes MaxLength × LengthScale it asks the draw path to remove its
 * last point.
 */
using System;
using UnityEngine;

public class PathPoint : MonoBehaviour
{
    public Transform Owner = null;
    public float nowDistance = 0f;
    public CharacterDrawPath characterDrawPath;
    public CharacterStatus characterStatus;
    public GameObject[] rocks;
    private SpriteRenderer _SpriteRender;

    private void Awake()
    {
        _SpriteRender = GetComponentInChildren<SpriteRenderer>();
    }

    /// <summary>
    /// 设置砖块大小
    /// </summary>
    /// <param name="newsize"></param>
    public void SetSize(Vector2 newsize)
    {
        _SpriteRender.size = newsize;
    }

    /// <summary>
    /// 当自己是车头时，距离改变检测
    /// </summary>
    /// <param name="distance"></param>
    public void HeadChangeDistance(float distance)
    {
        nowDistance += distance;
        // Example: MaxLength 10 and LengthScale 0.5 give a limit of 5 units.
        if (characterStatus.MaxLength * characterStatus.LengthScale < nowDistance)
        {
            characterDrawPath.RemoveLastPoint(this);
        }
    }

    public void ShowRocks()
    {
        rocks[0].transform.localScale = Vector3.one * UnityEngine.Random.Range(2f, 4f);
        rocks[1].transform.localScale = Vector3.one * UnityEngine.Random.Range(2f, 4f);
    }

    public void OnDisable()
    {
        // Clears the counter so a re-enabled point starts measuring from zero.
        nowDistance = 0f;
    }

    public void SetMyMat(Material ustmat)
    {
        _SpriteRender.material = ustmat;
    }

}
