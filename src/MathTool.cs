using UnityEngine;

public static class MathTool
{
    /// <summary>
    /// Where segment a1-a2 crosses segment b1-b2, using x and y (screen points). Vector3.zero when
    /// they do not cross or are parallel.
    /// </summary>
    public static Vector3 GetIntersection(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2)
    {
        float rx = a2.x - a1.x, ry = a2.y - a1.y;
        float sx = b2.x - b1.x, sy = b2.y - b1.y;
        float qx = b1.x - a1.x, qy = b1.y - a1.y;
        float d = rx * sy - ry * sx;
        if (d == 0)
        {
            return Vector3.zero;
        }
        // t runs along a, u along b; both must lie within 0..1.
        float t = (qx * sy - qy * sx) / d;
        float u = (qx * ry - qy * rx) / d;
        if (t < 0 || t > 1 || u < 0 || u > 1)
        {
            return Vector3.zero;
        }
        return new Vector3(a1.x + t * rx, a1.y + t * ry, 0);
    }
}
