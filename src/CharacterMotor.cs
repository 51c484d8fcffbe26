/*
 * Moves a character forward every frame at moveSpeed, turns it toward input directions, and drives
 * its trail. On every other moving frame it asks CharacterDrawPath for a new point covering the
 * distance travelled since the last point, and on every moving frame it passes that frame's
 * distance to all points. Speed changes add multiples of DefaultSpeed, so each boost must be
 * undone with its negated value. Nothing moves while reborn, dead, or before the game starts.
 */
using UnityEngine;

/// <summary>
/// 控制蛇的移动
/// </summary>
public class CharacterMotor : MonoBehaviour {

    public Transform CenterPoint;  //镜头跟随点
    public float moveSpeed = 10f;
    public float RotationSpeed = 0.01f;
    public float DefaultSpeed = 10f;



    private CharacterDrawPath _CharacterDrawPath; //绘图组件
    private CharacterStatus _CharacterStatus;

    private bool create = true;
    public Vector3 nowPoint;
    private float moveDistance;
    /// <summary>
    /// Shared boost flag, also set by CharacterInputController and checked by
    /// GetLerpRotationAndCheckSpeedUp.
    /// </summary>
    public bool InSpeedUp;
    private GameObject SpeedUpFx;
    private float CreatePathLength;


    /// <summary>
    /// CharacterDrawPath.ClearPoints removes point handlers from this event.
    /// </summary>
    public event DisTanceChange DisChangeEvent;


    public void Awake () {
        _CharacterDrawPath = this.GetComponent<CharacterDrawPath> ();
        _CharacterStatus = this.GetComponent<CharacterStatus> ();

        nowPoint = transform.position;
    }



    /// <summary>
    /// 设置速度
    /// </summary>
    /// <param name="speed">Speed.</param>
    public void SpeedUp (float speed) {
        // With DefaultSpeed 10, SpeedUp(0.4) takes moveSpeed from 10 to 14, and SpeedUp(-0.4)
        // brings it back to 10.
        moveSpeed += DefaultSpeed * speed;
    }

    public void ShowSpeedUpFx (bool show) {
        if (SpeedUpFx != null) {
            SpeedUpFx.SetActive (show);
        }
    }


    /// <summary>
    /// 移动管理
    /// </summary>
    public void MoveForward () {

        if (_CharacterStatus.InReBirth) {
            return;
        }

        if (!_CharacterStatus.IsDie && Global.instance.IsStart) {
            //移动
            transform.Translate (transform.forward * Time.deltaTime * moveSpeed, Space.World);
            moveDistance = Vector3.Distance (nowPoint, transform.position);
            nowPoint = transform.position;
            CreatePathLength += moveDistance;

            // Points are added on alternate frames. CreatePathLength adds up both frames'
            // movement, so each point's length spans the whole gap since the previous one.
            if (create) {
                _CharacterDrawPath.AddPathPoint (CenterPoint.position, CenterPoint.rotation, CreatePathLength);
                CreatePathLength = 0;
            }

            create = !create;
            _CharacterDrawPath.CheckAllPointDistance (moveDistance);
        }
    }
    private void OnEnable () {
        create = true;
        nowPoint = transform.position;
        // A new effect object is fetched and hidden on every enable; OnDisable destroys it, so
        // none carries over.
        SpeedUpFx = ResourceManager.instance.GetSpeedFx (transform);
        SpeedUpFx.SetActive (false);
    }

    private void OnDisable () {
        CreatePathLength = 0;
        Destroy (SpeedUpFx);
        SpeedUpFx = null;

    }

    /// <summary>
    /// 设置朝向
    /// </summary>
    public void MoveRotation (float x, float z) {
        if (!_CharacterStatus.IsDie) {
            // RotationSpeed × deltaTime is the interpolation fraction, so with 0.01 the head turns
            // only a small share of the way each frame. Only x and z of the input are used, so the
            // turn stays level.
            transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.LookRotation (new Vector3 (x, 0, z), Vector3.up), RotationSpeed * Time.deltaTime);
        }
    }


    /// <summary>
    /// 计算插值冲刺
    /// </summary>
    /// <param name="myQt">头部朝向</param>
    /// <param name="TargetQt">目标朝向</param>
    public Quaternion GetLerpRotationAndCheckSpeedUp (Quaternion myQt, Quaternion TargetQt) {
        // A target within 10° of the current heading turns the boost on, and a larger gap turns it
        // off. The flag keeps the ±0.4 changes paired.
        var ang = Quaternion.Angle (myQt, TargetQt);

        if (ang <= 10f && !InSpeedUp) {
            InSpeedUp = true;
            SpeedUp (0.4f);
            ShowSpeedUpFx (true);
        } else if (ang > 10f && InSpeedUp) {
            InSpeedUp = false;
            SpeedUp (-0.4f);
            ShowSpeedUpFx (false);
        }

        return Quaternion.Lerp (myQt, TargetQt, Time.deltaTime * RotationSpeed);
    }
}
