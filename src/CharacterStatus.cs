/*
 * Holds the runtime state of one car character: its loaded car and explosion models, its body
 * length and scale, its death and rebirth flags, and its name label and map marker. Awake caches
 * sibling components. SetCarSkinState must run before Die or SetInBirthAnim, because it is what
 * sets animator, and the model fields stay null until it runs. Collecting length raises MaxLength
 * and the object scale, and PathPoint reads MaxLength times LengthScale to cap the trail. Rebirth
 * disables and re-enables the object, so OnEnable clears IsDie and hides the explosion model,
 * while a coroutine keeps the car invulnerable for the countdown plus two seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterStatus : MonoBehaviour
{
    private CharacterDrawPath _characterDrawPath;
    public int CarLevel = 0;
    public int SkinIndex = 0;
    Animator animator;
    public CharacterEvent ChEvent;
    public bool IsDie = false;
    AI.FSM.BaseFSM Fsm;
    public Transform CarModel;
    public Transform CarBoomModel;
    public UIFollowObject UIFollow;
    public int KillNum = 0;
    public int MaxLength = 10;
    /// <summary>
    /// Weights length everywhere it is used: the trail cap in PathPoint, the size gain in
    /// CollectLenght and the part count in CreateParts.
    /// </summary>
    float _LengthScale = 0.5f;
    public int DefaultMax = 10;
    public float PartOffset = 0.5f;
    float ScaleRadio = 0.0034f;//增加长度对应的缩放比例
    public int Rank = 1;
    float ShowTipsDur = 0.5f;
    /// <summary>
    /// Starts above ShowTipsDur, so the first CollectLenght call with tips on shows a label at
    /// once.
    /// </summary>
    float CurTipsTime = 0.6f;
    public float LengthScale
    {
        get
        {
            return _LengthScale;
        }
    }
    public CharacterMotor ChMotor;
    public string PlayerName;
    public GameObject MyUIPoint;
    public bool InReBirth = false;

    private void Awake()
    {
        _characterDrawPath = GetComponent<CharacterDrawPath>();
        ChMotor = GetComponent<CharacterMotor>();
        UIFollow = GetComponentInChildren<UIFollowObject>();
        Fsm = GetComponent<AI.FSM.BaseFSM>();
    }

    public Vector3 GetTipsShowPoint()
    {
        Vector3 ShowPoint = UIFollow.transform.position;
        ShowPoint.y++;
        return ShowPoint;
    }

    public Transform GetUiFollowTrans()
    {
        return UIFollow.transform;
    }

    public void ShowMyUIPoint(bool show)
    {
        MyUIPoint.SetActive(show);
    }

    public void SetMyPointInUISpace(Vector3 UISpace)
    {
        MyUIPoint.transform.localPosition = UISpace;
    }

    // Start is called before the first frame update
    void Start()
    {
        LoadWaTuFX();
    }

    void OnEnable()
    {
        IsDie = false;
        ShowBoom(false);
    }

    public void StartFSM()
    {
        Fsm.StartFSM();
    }

    public void StopFSM()
    {
        Fsm.Stop();
    }

    public void SetCarSkinState(int carLevel, int skinIndex)
    {
        CarLevel = carLevel;
        SkinIndex = skinIndex;
        // Each call instantiates a fresh model and explosion model as children of this object.
        CarModel = LoadModelInLevel(carLevel);
        CarBoomModel = LoadBoomModelInLevel(carLevel);
        SetCarMat();
        ShowBoom(false);

        // Levels 2 and 5 keep their prefab materials, because SetCarMat returns early for them,
        // and use path material 4 in place of the skin's.
        if (carLevel == 2 || CarLevel == 5)
        {
            SetPathMat(MonoSingleton_OnlyGM<ResourceManager>.instance.GetPathMat(4));
        }
        else
        {
            SetPathMat(MonoSingleton_OnlyGM<ResourceManager>.instance.GetPathMat(skinIndex));
        }

        // Looked up after the models are instantiated; the animator taken here is what Die and
        // SetInBirthAnim drive, so both would throw on a character that never got this call.
        ChEvent = GetComponentInChildren<CharacterEvent>();
        ChEvent.ChStatus = this;
        animator = ChEvent.GetComponent<Animator>();
    }

    public void SetName(string name)
    {
        PlayerName = name;
        RectTransform ShowTrans = MonoSingleton_OnlyGM<UIManager>.instance.CreateNameLabel(name, UIFollow.transform.position);
        UIFollow.AddFollowUI(ShowTrans.transform);
    }

    public void SetMyUIPoint(Color color)
    {
        MyUIPoint = MonoSingleton_OnlyGM<UIManager>.instance.CreateEnemyPoint(transform.position, color);
    }

    /// <summary>
    /// Switching each model off and on again reruns its OnDisable and OnEnable handlers; both end
    /// active, unlike ShowBoom, which keeps only one of them visible.
    /// </summary>
    public void ResetCarModel()
    {
        CarModel.gameObject.SetActive(false);
        CarBoomModel.gameObject.SetActive(false);
        CarModel.gameObject.SetActive(true);
        CarBoomModel.gameObject.SetActive(true);
    }

    public void ShowBoom(bool showBoom)
    {

        // OnEnable calls this before SetCarSkinState has loaded any model, so a null explosion
        // model means there is nothing to toggle yet.
        if (CarBoomModel == null)
        {
            return;
        }

        if (showBoom)
        {
            // Drops the explosion model to ground height under the car's current local x and z, so
            // it appears where the car stood.
            CarBoomModel.localPosition = new Vector3(CarModel.localPosition.x, 0, CarModel.localPosition.z);
        }

        CarBoomModel.gameObject.SetActive(showBoom);
        CarModel.gameObject.SetActive(!showBoom);
    }

    public void BeginRebirth(int time)
    {
        // ReBirthSelf runs synchronously first, so the coroutine starts on an object that is
        // active again; StartCoroutine needs an active GameObject.
        ReBirthSelf();
        StartCoroutine(ReBirth(time));
    }

    public void ReBirthSelf()
    {
        // Deactivating and then reactivating the object at the end makes Unity call OnDisable and
        // OnEnable, which reset IsDie to false and hide the explosion model.
        gameObject.SetActive(false);
        ResetStatus();
        float offset = 30;
        float edgeWidth = 45;
        // Float Random.Range includes both ends, so x falls in 30 to 110 and z in 35 to 55.
        float randomX = UnityEngine.Random.Range(offset, 140 - offset);
        float randomZ = UnityEngine.Random.Range(edgeWidth - 10, 100 - edgeWidth);
        transform.position = new Vector3(randomX, 0, randomZ);
        transform.localRotation = Quaternion.identity;
        CarModel.rotation = Quaternion.identity;

        UIFollow.ShowMyUIObj(true);
        gameObject.SetActive(true);
        SetInBirthAnim(true);
    }

    public IEnumerator ReBirth(int time)
    {

        // Needs a CharacterBuff on the same object; IsInGod is the flag PlayerCrash checks to
        // ignore enemy hits.
        CharacterBuff buff = GetComponent<CharacterBuff>();

        buff.IsInGod = true;
        buff.ShowInReBirth(true);

        WaitForSeconds OneSecond = new WaitForSeconds(1f);
        // Counts down from time to 1, one second per step, showing each number; with time 3 the UI
        // shows 3, 2, 1.
        for (int i = time; i > 0; i--)
        {
            MonoSingleton_OnlyGM<UIManager>.instance.ShowTimeExCutDown(i);
            yield return OneSecond;
        }
        SetInBirthAnim(false);

        // Adds two more seconds of invulnerability after the rebirth animation ends, so a rebirth
        // with time 3 protects for 5 seconds in total.
        for (int i = 2; i > 0; i--)
        {
            yield return OneSecond;
        }

        buff.IsInGod = false;
        buff.ShowInReBirth(false);
    }

    void SetCarMat()
    {
        if (CarLevel == 2 || CarLevel == 5)
        {
            return;
        }

        // Without includeInactive, only active CharacterModel children are found; each must carry
        // a MeshRenderer to receive the level and skin material.
        CharacterModel[] models = GetComponentsInChildren<CharacterModel>();
        foreach (var item in models)
        {
            item.GetComponent<MeshRenderer>().material = MonoSingleton_OnlyGM<ResourceManager>.instance.GetSkinMat(CarLevel, SkinIndex);
        }
    }

    void SetPathMat(Material mat)
    {
        //修改脚下的
        _characterDrawPath.PointMat = mat;
    }

    public void LoadWaTuFX()
    {
        GameObject tempGO = (GameObject)Instantiate(Resources.Load<GameObject>("Fx/vfx_watu"), transform.position + transform.forward * 0.2f + transform.up * 0.1f, transform.rotation, transform);
    }


    // Update is called once per frame
    public void Update()
    {
        // Accumulates the time since the last tip label so CollectLenght can throttle labels.
        CurTipsTime += Time.deltaTime;
    }

    public void CollectLenght(int addLenght, bool ShowTips = false)
    {
        // Shows a tip label at most once per 0.5 seconds; gains during the cooldown still count,
        // just without a label.
        if (CurTipsTime > ShowTipsDur && ShowTips)
        {
            MonoSingleton_OnlyGM<UIManager>.instance.CreateTipsLabel(string.Format("+{0:G}米", addLenght), GetTipsShowPoint());
            CurTipsTime = 0f;
        }

        MaxLength += addLenght;

        // Example: at scale 1, adding 10 gives 1 + 10 × 0.0034 × 0.5 = 1.017. The uniform scale
        // stops at 2, while MaxLength keeps growing.
        float Size = transform.localScale.x + addLenght * ScaleRadio * _LengthScale;
        Size = Size > 2f ? 2f : Size;
        transform.localScale = new Vector3(Size, Size, Size);
    }

    public void CreateBuffTips(BuffType buffType)
    {
        MonoSingleton_OnlyGM<UIManager>.instance.CreateBuffTips(buffType, GetTipsShowPoint());
    }

    public void Die()
    {
        // Sets the death animation flag only once per life; OnEnable resets IsDie.
        if (!IsDie)
        {
            IsDie = true;
            // Integer Random.Range excludes its upper bound, so this sets either die1 or die2.
            animator.SetBool("die" + UnityEngine.Random.Range(1, 3), true);
        }
    }

    /// <summary>
    /// 开始爆炸动画
    /// </summary>
    /// <param name="rebirth"></param>
    public void SetInBirthAnim(bool rebirth)
    {
        InReBirth = rebirth;
        animator.SetBool("rebirth", rebirth);
    }

    public void StartStatus()
    {
        UIFollow.ShowMyUIObj(true);
    }

    public void CleanMySelf(bool cleanAll = true)
    {
        _characterDrawPath.ClearPoints();
        GetComponent<CharacterBuff>().CleanBuff();
        ChMotor.ShowSpeedUpFx(false);
        // With cleanAll false, the follow UI stays shown; PlayerCrash passes false for the first
        // game and for NoLimit deaths.
        if (cleanAll)
        {
            UIFollow.ShowMyUIObj(false);
        }
    }

    public void ResetStatus()
    {
        // Position and IsDie are not touched here; ReBirthSelf and OnEnable cover those.
        transform.localScale = new Vector3(1, 1, 1);
        MaxLength = DefaultMax;
    }

    public Transform LoadModelInLevel(int lv)
    {
        GameObject Res = MonoSingleton_OnlyGM<ResourceManager>.instance.GetModelInLevel(lv);
        Transform newCar = UnityEngine.Object.Instantiate(Res, transform, false).transform;
        return newCar;
    }

    public Transform LoadBoomModelInLevel(int lv)
    {
        GameObject Res = MonoSingleton_OnlyGM<ResourceManager>.instance.GetBoomModelInLeve(lv);
        Transform Boom = UnityEngine.Object.Instantiate(Res, transform, false).transform;
        return Boom;
    }

    public void CreateParts()
    {
        // Example: MaxLength 10 gives 3 + (int)(10 / 4 × 0.5) = 3 + 1 = 4. The cast truncates, so
        // any MaxLength from 0 to 7 asks for three parts.
        int PartsNum = 3 + (int)(MaxLength / 4f * _LengthScale);
        PathPoint[] AimPoints = _characterDrawPath.GetDurPathPoints(PartsNum);
        // Spawns one part at each point the path returns, using the returned array's length rather
        // than PartsNum.
        for (int i = 0; i < AimPoints.Length; i++)
        {
            MonoSingleton_OnlyGM<ItemManager>.instance.CreatePartsAtPoint(AimPoints[i].transform.position);
        }
    }
}
