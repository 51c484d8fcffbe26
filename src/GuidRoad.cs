/*
 * Stretches the child sprite's width to draw the guide arrow at a given length, keeping its height
 * at 0.5.
 */
using UnityEngine;

public class GuidRoad : MonoBehaviour
{
    SpriteRenderer _SpriteRenderer;
    private void Awake()
    {
        _SpriteRenderer = GetComponentInChildren<SpriteRenderer>();
    }

    public void SetLength(float length)
    {
        _SpriteRenderer.size = new Vector2(length, 0.5f);
    }
}
