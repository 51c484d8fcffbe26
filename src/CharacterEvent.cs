/*
 * Relays the end of death and rebirth animations to subscribers through three delegate fields,
 * passing ChStatus and this transform to each. DieCompleted and RebirthComplete first snap the
 * transform back, then notify; DieEnd only forwards.
 */
using UnityEngine;

public delegate void DieEvent(CharacterStatus status, Transform Character);
public delegate void ReBirthEvent(CharacterStatus status, Transform character);

/// <summary>
/// 解决因animator死亡动画或者其他动画导致的状态变化使得物体位置偏移，
/// 因而设置重生以及死亡播放结束后将物体位置归零
/// </summary>
public class CharacterEvent : MonoBehaviour
{

    #region field

    private Animator animator;

    #endregion

    public DieEvent DieEndEvent;
    public DieEvent DieCompeleteEvent;
    public ReBirthEvent RebirthCompleteEvent;
    /// <summary>
    /// Handed unchanged to every handler and never assigned here, so it must be set from outside.
    /// </summary>
    public CharacterStatus ChStatus;

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// 播放dieend
    /// </summary>
    public void DieEnd()
    {
        // Subscribers are optional; with no handler attached the call is skipped.
        if (DieEndEvent != null)
        {
            DieEndEvent(ChStatus, transform);
        }
    }

    /// <summary>
    /// die动画播放完时发生
    /// </summary>
    public void DieCompleted()
    {
        transform.localPosition = Vector3.zero;
        // Rotation is reset only after death; RebirthComplete resets position alone.
        transform.localRotation = Quaternion.identity;
        if (DieCompeleteEvent != null)
        {
            DieCompeleteEvent(ChStatus, transform);
        }
    }

    /// <summary>
    /// 重生动画播放完成
    /// </summary>
    public void RebirthComplete()
    {
        transform.localPosition = Vector3.zero;
        if (RebirthCompleteEvent != null)
        {
            RebirthCompleteEvent(ChStatus, transform);
        }
    }

}
