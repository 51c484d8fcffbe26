/*
 * Holds tuning for an item: the length it gives, a count range from MinNum to MaxNum, and a
 * crash-effect flag.
 */
using UnityEngine;

public class Item:SceneResource
{
    public bool ShowCrashEffect;
    public int GivenLength = 1;
    public int MinNum = 5;
    public int MaxNum = 9;
}
