using UnityEngine;

/// <summary>
/// The game camera: keeps its starting offset from the player and shakes briefly when asked.
/// </summary>
public class CameraController : MonoBehaviour
{
    // Set by anyone to shake the camera once; cleared here.
    public static bool isshakeCamera;

    public float ShakeTime = 0.2f;
    public float ShakeRange = 0.3f;

    private Transform _target;
    private Vector3 _offset;
    private float _shakeLeft;

    void Start()
    {
        _target = Global.instance.Player.transform;
        _offset = transform.position - _target.position;
        isshakeCamera = false;
    }

    void LateUpdate()
    {
        Vector3 pos = _target.position + _offset;
        if (isshakeCamera)
        {
            isshakeCamera = false;
            _shakeLeft = ShakeTime;
        }
        if (_shakeLeft > 0)
        {
            _shakeLeft -= Time.deltaTime;
            pos.x += Random.Range(-ShakeRange, ShakeRange);
            pos.z += Random.Range(-ShakeRange, ShakeRange);
        }
        transform.position = pos;
    }
}
