/*
 * Manages the timed effects a character gets from pickups: an invulnerable state that also adds
 * speed and shows the GoodeBuff object, a magnet state that widens the eat collider, and an
 * instant length bonus. EffectBuff picks the effect from a random value, or from the pickup count
 * during the first-game guide, and calls EnterGod, CollectLenght or EnterMagnet. The two timed
 * states exclude each other: entering one while the other is active calls CleanBuff first. Each
 * state counts down in a one-second coroutine, and CleanBuff stops those coroutines and undoes
 * their effects itself. Countdown icons come from UIManager and go back to the pool through
 * BuffTimesUp, which also clears the stored icon reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterBuff : MonoBehaviour {

    private CharacterStatus _CharacterStatus;
    private CharacterMotor _CharacterMotor;
    public GameObject GoodeBuff;
    public bool IsInGod;
    public bool IsInMagnet;
    /// <summary>
    /// Seconds of God state left; CheckGodEnd takes one off per second. Re-entering God while it is
    /// active resets this, so the running coroutine lasts longer and no second one starts.
    /// </summary>
    public int LeftTime;
    /// <summary>
    /// Seconds of magnet state left; it works the same way as LeftTime, through CheckMagnetEnd.
    /// </summary>
    public int MagnetLeftTime;
    public GameObject MyGodCutDownIcon;
    public GameObject MyMagnetCutDownIcon;
    public GameObject InRebirth;
    public GameObject RebirthGod;
    /// <summary>
    /// Sphere on the EatCheck child: radius 3 normally and 10 while the magnet is active.
    /// </summary>
    private SphereCollider _EatCollider;

    /// <summary>
    /// InSpeedup and GodSpeed record the speed EnterGod added, so that exactly that amount can be
    /// removed once.
    /// </summary>
    private bool InSpeedup;
    private float GodSpeed;


    void Awake () {
        _CharacterStatus = this.GetComponent<CharacterStatus> ();
        _CharacterMotor = this.GetComponent<CharacterMotor> ();
        // Needs a child with an EatCheck component that also carries a SphereCollider.
        _EatCollider = GetComponentInChildren<EatCheck>().GetComponent<SphereCollider> ();
        GoodeBuff.SetActive (false);
    }

    public void CleanBuff () //死亡时或复活时
    {
        // This stops the countdown coroutines before their closing steps run, so the lines below
        // undo the speed, icons, visual and collider radius themselves.
        StopAllCoroutines ();
        if (InSpeedup) {
            InSpeedup = false;
            // Takes off the same speed EnterGod gave.
            _CharacterMotor.SpeedUp (-GodSpeed);
        }
        GoodeBuff.SetActive (false);
        if (MyGodCutDownIcon != null) {
            // BuffTimesUp returns the icon to the pool and nulls the field, so the next EnterGod
            // creates a fresh icon.
            BuffTimesUp (MyGodCutDownIcon.transform, BuffType.God);
        }
        IsInGod = false;
        if (MyMagnetCutDownIcon != null) {
            BuffTimesUp (MyMagnetCutDownIcon.transform, BuffType.Magnet);
        }
        _EatCollider.radius = 3f;
        IsInMagnet = false;
    }

    /// <summary>
    /// 吃到道具之后调用
    /// </summary>
    public void EffectBuff (Buff buff, bool showTips = false) {
        int ran = UnityEngine.Random.Range (0, 2);
        // During guide step 3 of the first game, the choice alternates with the pickup count: an
        // even count gives God and an odd count gives length.
        if (Global.instance.IsFirstGame && FirstGameGuid.instance.Step == 3) {
            ran = FirstGameGuid.instance.EatBuffNum % 2;
        }
        if (ran == 0) //无敌
        {
            EnterGod (buff.SpeedUpRatio, buff.GodTime, showTips);
            if (showTips) {
                _CharacterStatus.CreateBuffTips (BuffType.God);
            }
        } else if (ran == 1) //增加长度
        {
            // Adds 20 to the length at once; no timer or icon is involved.
            _CharacterStatus.CollectLenght (20, false);
            if (showTips) {
                _CharacterStatus.CreateBuffTips (BuffType.LengthUP);
            }
        } else if (ran == 2) //磁力
        {
            EnterMagnet (buff.GodTime, showTips);
            if (showTips) {
                _CharacterStatus.CreateBuffTips (BuffType.Magnet);
            }
        }
    }

    public void EnterMagnet (int Time, bool showTips = false) {
        // God and magnet cannot run together, so an active God state is cleared before the magnet
        // starts.
        if (IsInGod) {
            CleanBuff ();
        }
        MagnetLeftTime = Time;
        if (showTips) {
            BuffCutDown myGdCut;
            // The icon is created once and reused while it exists; TimesUpEvent routes its expiry
            // back to BuffTimesUp.
            if (MyMagnetCutDownIcon == null) {
                MyMagnetCutDownIcon = UIManager.instance.CreateBuffCutDown ();

                myGdCut = MyMagnetCutDownIcon.GetComponent<BuffCutDown> ();
                myGdCut.SetType (BuffType.Magnet);
                myGdCut.SetFollowTarget (_CharacterStatus.GetUiFollowTrans ());
                myGdCut.TimesUpEvent = BuffTimesUp;
            } else {
                myGdCut = MyMagnetCutDownIcon.GetComponent<BuffCutDown> ();
            }
            // Re-entering restarts the icon's countdown from the new full time.
            myGdCut.TotalTime = MagnetLeftTime;
            myGdCut.LeftTime = MagnetLeftTime;
        }

        // If the magnet is already running, resetting MagnetLeftTime above is enough, because the
        // running coroutine simply goes on longer.
        if (IsInMagnet) {
            return;
        }

        IsInMagnet = true;
        _EatCollider.radius = 10f;
        StartCoroutine (CheckMagnetEnd ());


    }




    /// <summary>
    /// With Time 5 this waits five times for one second, then restores radius 3. With Time 0 or
    /// less the loop is skipped and the magnet ends inside StartCoroutine, before EnterMagnet
    /// returns.
    /// </summary>
    IEnumerator CheckMagnetEnd () {
        var delay = new WaitForSeconds (1);
        while (MagnetLeftTime > 0) {
            yield return delay;
            MagnetLeftTime--;
        }
        _EatCollider.radius = 3f;
        IsInMagnet = false;
        yield break;
    }



    public void EnterGod (float Speed, int Time, bool showTips = false) {
        // Clears an active magnet first, as EnterMagnet does for God.
        if (IsInMagnet) {
            CleanBuff ();
        }
        LeftTime = Time;
        if (showTips) {
            BuffCutDown myGdCut;
            if (MyGodCutDownIcon == null) {
                MyGodCutDownIcon = UIManager.instance.CreateBuffCutDown ();

                myGdCut = MyGodCutDownIcon.GetComponent<BuffCutDown> ();
                myGdCut.SetType (BuffType.God);
                myGdCut.SetFollowTarget (_CharacterStatus.GetUiFollowTrans ());
                myGdCut.TimesUpEvent = BuffTimesUp;
            } else {
                myGdCut = MyGodCutDownIcon.GetComponent<BuffCutDown> ();
            }
            myGdCut.TotalTime = Time;
            myGdCut.LeftTime = Time;
        }



        if (IsInGod) {
            return;
        }

        IsInGod = true;
        // The speed is added only once, even if God is entered again before it ends.
        if (!InSpeedup) {
            InSpeedup = true;
            GodSpeed = Speed;
            _CharacterMotor.SpeedUp (Speed);
        }
        GoodeBuff.SetActive (true);
        // Speed is passed to the coroutine so it removes the same amount that was added; that
        // amount is also the value of GodSpeed.
        StartCoroutine (CheckGodEnd (Speed));
    }


    /// <summary>
    /// Runs when a BuffCutDown's TimesUpEvent fires and when CleanBuff tears the icons down. It
    /// detaches the icon from its follow target and pools it. LengthUP keeps no icon, so only the
    /// God and Magnet references are cleared.
    /// </summary>
    public void BuffTimesUp (Transform bufficon, BuffType buffType) {
        switch (buffType) {
            case BuffType.God:
                MyGodCutDownIcon = null;
                break;
            case BuffType.LengthUP:
                break;
            case BuffType.Magnet:
                MyMagnetCutDownIcon = null;
                break;
            default:
                break;
        }
        bufficon.GetComponent<BuffCutDown> ().SetFollowTarget (null);
        GameObjectPool.instance.CollectObject (bufficon.gameObject);

    }


    public void ShowInReBirth (bool show) {
        InRebirth.gameObject.SetActive (show);
    }




    IEnumerator CheckGodEnd (float Speed) {
        var delay = new WaitForSeconds (1);
        while (LeftTime > 0) {
            yield return delay;
            LeftTime--;
        }
        // Removes the speed only if it is still applied.
        if (InSpeedup) {
            InSpeedup = false;
            _CharacterMotor.SpeedUp (-Speed);
        }
        GoodeBuff.SetActive (false);
        IsInGod = false;
        yield break;
    }



}
