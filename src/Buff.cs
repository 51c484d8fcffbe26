/*
 * Holds a power-up's kind and its tuning values: speed and length ratios and a God duration.
 */
using UnityEngine;

public enum BuffType
{
    LengthUP,
    SpeedUP,
    God,
    Magnet
}
public class Buff:SceneResource
{
    public BuffType buffType;
    public float SpeedUpRatio = 0.3f;
    public float LengthUpRatio = 0.3f;
    public int GodTime = 5;
}
