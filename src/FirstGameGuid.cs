/*
 * Runs the tutorial as a numbered sequence of steps, advancing Step when the player meets each
 * goal and showing the matching tip through FirstGameUI. Step 0 waits for the player to reach a
 * marker, step 1 for SpeedUpPass, and step 2 for ten units of growth. Step 3 waits for two buffs,
 * steps 4 and 5 for SeeEnemy and EndKillEnemey, and step 6 for EatPartEnd. Items, buffs and
 * enemies are spawned only when their steps are reached.
 */
using DG.Tweening;
using UnityEngine;

public class FirstGameGuid : MonoSingleton_OnlyGM<FirstGameGuid>
{
    public Transform Point;
    public Transform Player;
    public Transform GuiTips;
    GuidRoad TipsScrpit;
    public int Step;
    public int CurLength;
    CharacterStatus _PlayerStatus;
    bool InterStep;
    Camera MainCamera;
    public int EatBuffNum;
    void Start()
    {
        MainCamera = Camera.main;
        TipsScrpit = GuiTips.GetComponent<GuidRoad>();
        _PlayerStatus = Player.GetComponent<CharacterStatus>();
        MonoSingleton_OnlyGM<FirstGameUI>.instance.ShowCurTips(Step);
        ResetGuidTips();
    }
    void Update()
    {
        // Keeps the guide arrow aimed at the marker while step 0 is active.
        if (Step == 0)
        {
            ResetGuidTips();
        }
    }
    void LateUpdate()
    {
        if (Step == 0)
        {
            CheckArraidPoint();
        }
        if (Step == 2)
        {
            CheckEatResource();
        }
    }

    void CheckArraidPoint()
    {
        // The marker's height is flattened to zero before measuring, so only a horizontal distance
        // under 3 units counts.
        Vector3 t = Point.position;
        t.y = 0;
        if (Vector3.Distance(t, Player.position) < 3)
        {
            Point.gameObject.SetActive(false);
            GuiTips.gameObject.SetActive(false);
            nextStep();
        }
    }
    public void SpeedUpPass()
    {
        if (Step == 1 && !InterStep)
        {
            // Lets the two-second delay start only once, even if this is called repeatedly during
            // step 1.
            InterStep = true;
            StartCoroutine(ShowItemManager());
        }
    }
    public System.Collections.IEnumerator ShowItemManager()
    {
        yield return new WaitForSeconds(2);
        nextStep();
        MonoSingleton_OnlyGM<ItemManager>.instance.LoadPrefabsWithList(new System.Collections.Generic.List<string>(), Singleton<GlobaldataManager>.Instance.sceneLevel);
        MonoSingleton_OnlyGM<ItemManager>.instance.InitItem();
        // Baseline length for step 2, which advances once the player has grown at least 10 beyond
        // it.
        CurLength = _PlayerStatus.MaxLength;
    }
    void CheckEatResource()
    {
        if (_PlayerStatus.MaxLength - CurLength >= 10 && Step == 2)
        {
            MonoSingleton_OnlyGM<ItemManager>.instance.InitBuff();
            nextStep();
        }
    }
    public void CheckEatBuff()
    {
        // Every call is counted, but only a count of exactly 2 during step 3 spawns enemies and
        // advances.
        EatBuffNum++;
        if (EatBuffNum == 2 && Step == 3)
        {
            MonoSingleton_OnlyGM<EnemyManager>.instance.LoadData();
            MonoSingleton_OnlyGM<EnemyManager>.instance.EnemyCreateType = 2;
            MonoSingleton_OnlyGM<EnemyManager>.instance.StartManager(true, 5);
            nextStep();
        }
    }
    public void SeeEnemy()
    {
        if (Step == 4)
        {
            nextStep();
        }
    }
    public void EndKillEnemey()
    {
        if (Step == 5)
        {
            nextStep();
        }
    }

    public void EatPartEnd()
    {
        if (Step == 6)
        {
            MonoSingleton_OnlyGM<FirstGameUI>.instance.ShowCurTips(-1);
            // Moves to step 7 directly, because nextStep stops at 6. The end button and final tip
            // appear five seconds later.
            Step++;
            StartCoroutine(ShowStudyEnd());
        }
    }
    public System.Collections.IEnumerator ShowStudyEnd()
    {
        yield return new WaitForSeconds(5);
        MonoSingleton_OnlyGM<FirstGameUI>.instance.ShowEndButton(true);
        MonoSingleton_OnlyGM<FirstGameUI>.instance.ShowCurTips(7);
    }
    private void nextStep()
    {
        if (Step == 6)
        {
            return;
        }
        Step++;
        MonoSingleton_OnlyGM<FirstGameUI>.instance.ShowCurTips(Step);
    }


    public void ShowToPoint(Vector3 position)
    {
        Vector3 TartPosition = MainCamera.WorldToScreenPoint(position);
        // Converts the screen point into UI coordinates with the global scale factors before
        // placing the guide image.
        TartPosition.x *= MonoSingleton_OnlyGM<Global>.instance.ScreenScalex;
        TartPosition.y *= MonoSingleton_OnlyGM<Global>.instance.ScreenScaley;
        MonoSingleton_OnlyGM<FirstGameUI>.instance.GetTartGuidPoint().transform.localPosition = TartPosition;
    }

    public void ResetGuidTips()
    {
        Vector3 t = Point.position - Player.position;
        t.y = 0;
        // Places the arrow half a unit short of the marker on the player's side, facing from
        // player to marker. Its length is a quarter of the flat distance, so 8 units apart gives
        // 2.
        GuiTips.position = -t.normalized * 0.5f + Point.position;
        GuiTips.rotation = Quaternion.LookRotation(t, Vector3.up);
        TipsScrpit.SetLength(t.magnitude / 4);
    }

}
