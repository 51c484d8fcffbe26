/*
 * A selectable level icon. Selecting it enlarges it to 1.2 over 0.5 s and sends its level to
 * LevelManager.SetText; deselecting shrinks it back. Starting a drag calls scroll.setIsJudge.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Leveltem : Selectable, IBeginDragHandler
{
    public int level;

    public GameObject lockImg;

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        transform.DOScale(Vector2.one * 1.2f, 0.5f);
        MyGameManager.instance.lMgr.SetText(level);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        transform.DOScale(Vector2.one, 0.5f);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        MyGameManager.instance.lMgr.scroll.setIsJudge();
        Debug.Log(123);
    }

    public void ShowLockImg(bool b)
    {
        // Icons without a lock image are skipped.
        if (lockImg != null)
        {
            lockImg.SetActive(b);
        }
    }
}
