/*
 * Drives an on-screen countdown badge for a timed buff. The badge's fill image shrinks as time
 * runs out, a callback fires when the timer reaches zero, and the badge floats above a world
 * object. Callers set LeftTime, TotalTime, the callback and the type. SetFollowTarget places the
 * badge at once, and LateUpdate then eases it after the target.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Receives the badge's own transform and the buff type, so one handler can serve several badges.
/// </summary>
public delegate void BuffTimesUp(Transform buffObject, BuffType bufftype);
public class BuffCutDown:MonoBehaviour
{ 
    public Image RemainImage;
    public Image IconImage;
    public float LeftTime;
    public float TotalTime = 0.1f;
    Transform FollowTarget;
    public Vector3 TargetPos;
    public BuffTimesUp TimesUpEvent;
    bool End;
    BuffType MyType;
    public void SetFollowTarget(Transform target)
    {
        FollowTarget = target;
        if (target == null) { return; }
        // Snaps straight to the target's scaled screen point, 60 units higher, so the badge does
        // not slide in from wherever it last was.
        TargetPos = MonoSingleton_OnlyGM<Global>.instance.MainCamera.WorldToScreenPoint(FollowTarget.position);
        TargetPos.x *= MonoSingleton_OnlyGM<Global>.instance.ScreenScalex;
        TargetPos.y *= MonoSingleton_OnlyGM<Global>.instance.ScreenScaley;
        TargetPos.y += 60;
        transform.localPosition = TargetPos;

    }

    public void SetType(BuffType buffType)
    {
        MyType = buffType;
        // Only God and Magnet have icons here; any other type keeps the current sprite.
        switch (buffType)
        {
            case BuffType.God:
                IconImage.sprite = MonoSingleton_OnlyGM<ResourceManager>.instance.GetBuffCutDownIcon("God");
                break;
            case BuffType.Magnet:
                IconImage.sprite = MonoSingleton_OnlyGM<ResourceManager>.instance.GetBuffCutDownIcon("Magnet");
                break;
            default:
                break;
        }
    }
    private void Update()
    {
        LeftTime -= Time.deltaTime;
        if (LeftTime <= 0 && !End)
        {
            End = true;
            if (TimesUpEvent != null)
            {
                TimesUpEvent.Invoke(transform, MyType);
                return;
            }
        }
        else
        {
            // Shows the fraction of time remaining: for example, 2 of 5 seconds left gives a fill
            // of 0.4.
            RemainImage.fillAmount = LeftTime / TotalTime;
            End = false;
        }
    }
    private void LateUpdate()
    {
        if (FollowTarget != null)
        {
            TargetPos = MonoSingleton_OnlyGM<Global>.instance.MainCamera.WorldToScreenPoint(FollowTarget.position);
            TargetPos.x *= MonoSingleton_OnlyGM<Global>.instance.ScreenScalex;
            TargetPos.y *= MonoSingleton_OnlyGM<Global>.instance.ScreenScaley;
            TargetPos.y += 60;
            transform.localPosition = Vector3.Lerp(transform.localPosition, TargetPos, Time.deltaTime * 15);
        }
    }
}
