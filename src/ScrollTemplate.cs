using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map picker's scroll: the icons (LevelManager.levelIconList) sit in one row under a content
/// object, which moves so that the chosen icon is in the middle.
/// </summary>
public class ScrollTemplate : MonoBehaviour
{
    public float MoveTime = 0.2f;

    private bool _isJudge;

    List<Transform> Icons
    {
        get { return MyGameManager.instance.lMgr.levelIconList; }
    }

    /// <summary>
    /// Selects the icon (its Leveltem.OnSelect runs) and brings it to the middle.
    /// </summary>
    public void SelectLevelItem(int index)
    {
        Transform icon = Icons[index];
        icon.GetComponent<Leveltem>().Select();
        icon.parent.DOLocalMoveX(-icon.localPosition.x, MoveTime);
    }

    /// <summary>
    /// A drag began: the scroll settles on the nearest icon once it is over.
    /// </summary>
    public void setIsJudge()
    {
        _isJudge = true;
    }

    void LateUpdate()
    {
        if (!_isJudge)
        {
            return;
        }
        _isJudge = false;
        // The icon nearest the middle: its x plus the content's offset closest to 0.
        int nearest = 0;
        for (int i = 1; i < Icons.Count; i++)
        {
            if (Mathf.Abs(Icons[i].localPosition.x + Icons[i].parent.localPosition.x) < Mathf.Abs(Icons[nearest].localPosition.x + Icons[nearest].parent.localPosition.x))
            {
                nearest = i;
            }
        }
        SelectLevelItem(nearest);
    }
}
