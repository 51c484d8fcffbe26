/*
 * Lays a character's trail as pooled PathPoint objects, keeping them in a list from oldest to
 * newest. CharacterMotor calls AddPathPoint on every other moving frame and CheckAllPointDistance
 * on every moving frame with the distance moved, which each point receives through
 * HeadChangeDistance. Points go back to GameObjectPool one at a time through RemoveLastPoint, or
 * all at once through ClearPoints. GetDurPathPoints returns an evenly spaced sample, newest first.
 */
using System.Collections.Generic;
using UnityEngine;


public class CharacterDrawPath : MonoBehaviour {

    public GameObject[] PathPointPrefab;
    public GameObject PathPointNoRock;
    private CharacterMotor _CharacterMotor;
    private CharacterStatus _CharacterStatus;

    private List<PathPoint> _PathPoints;
    public Material PointMat;

    private float PointOffset;
    public float PointMargin = 0.02f;

    private float createRockTime = 0.03f;

    private Vector2 RoadDeFaultSize = Vector2.one * 0.72f;

    private void Awake () {
        _PathPoints = new List<PathPoint> ();
        _CharacterMotor = GetComponent<CharacterMotor> ();
        _CharacterStatus = GetComponent<CharacterStatus> ();
        // Random lift between 0 and 0.01, chosen once for each character and added to every
        // point's height.
        PointOffset = Random.Range (0f, 0.01f);
    }


    public PathPoint[] GetDurPathPoints (int num) {
        //路径点个数小于num： 1 否则： 路径点个数除以num

        int collectNum;
        // With 10 points and num 3, the step is 3, giving indices 9, 6, 3 and 0, so four points
        // come back. When num exceeds the count, the step is 1 and every point is returned.
        if (num > _PathPoints.Count) {
            collectNum = 1;
        } else {
            collectNum = (int) (_PathPoints.Count / (num * 1f));
        }

        List<PathPoint> pts = new List<PathPoint> ();

        for (int i = _PathPoints.Count - 1; i >= 0; i -= collectNum) {
            pts.Add (_PathPoints[i]);
        }


        return pts.ToArray ();

    }

    private float nowTime;
    private bool curShowRock;
    PathPoint point;

    public PathPoint AddPathPoint (Vector3 center, Quaternion pointForward, float lenght = 0f) {
        nowTime += Time.deltaTime;

        // A point with rocks appears once the accumulated time passes 0.03 × x-scale, for example
        // every 0.06 s at scale 2. Larger characters get rock points less often.
        curShowRock = nowTime > createRockTime * transform.localScale.x;

        nowTime = curShowRock ? 0 : nowTime;

        // make these points a little bit up on y Axis for avoid colliders  collider console
        center.y += PointOffset;
        // The prefab index is drawn on every call but is used only in the rock branch.
        int index = Random.Range (0, PathPointPrefab.Length);

        //randomChangepointColor
        if (curShowRock) {
            point = GameObjectPool.instance.CreateObject (PathPointPrefab[index].name, PathPointPrefab[index],
                center, pointForward).GetComponent<PathPoint> ();
            point.ShowRocks ();
        } else {
            point = GameObjectPool.instance.CreateObject (PathPointNoRock.name, PathPointNoRock,
                center, pointForward).GetComponent<PathPoint> ();
        }
        // The point's length covers the distance moved since the last point plus 0.5, so
        // neighbouring segments overlap. The 0.72 width stays the same.
        RoadDeFaultSize.y = lenght + 0.5f;
        point.SetSize (RoadDeFaultSize);
        point.transform.localScale = transform.localScale;
        if (PointMat != null) {
            point.SetMyMat (PointMat);
        }
        // These back-references let each point reach its owner, this trail and the character's
        // status.
        point.Owner = transform;
        point.characterDrawPath = this;
        point.characterStatus = _CharacterStatus;
        _PathPoints.Add (point);

        return point;
    }

    public void CheckAllPointDistance (float MoveDistance) {
        for (int i = 0; i < _PathPoints.Count; i++) {
            _PathPoints[i].HeadChangeDistance (MoveDistance);
        }
    }


    public void RemoveLastPoint (PathPoint collectPoint) {
        GameObjectPool.instance.CollectObject (collectPoint.gameObject);
        // List.Remove does nothing if the point is not in the list, but the object is pooled
        // anyway.
        _PathPoints.Remove (collectPoint);

    }

    public void ClearPoints () {
        foreach (var item in _PathPoints) {
            GameObjectPool.instance.CollectObject (item.gameObject);
            // Also removes each point's handler from the motor's DisChangeEvent, in case it was
            // subscribed.
            _CharacterMotor.DisChangeEvent -= item.HeadChangeDistance;
        }
        _PathPoints.Clear ();

    }



}
