/*
 * Holds a car's level, indices, profit and animator, maps numeric states to animation clip names,
 * and defines TransformInfo, a placement record whose equality test looks only at position.
 */
using Newtonsoft.Json;
using UnityEngine;

public class Car : MonoBehaviour
{
    public int level;
    public int carIndex;
    public int skinIndex;

    public long profit;

    public Animator anim;

    public TransformInfo tInfo;

    /// <summary>
    /// Profit comes from GetCarProfitCfg for the current level, so call this again after level
    /// changes.
    /// </summary>
    public void SetProfit()
    {
        profit = Singleton<GetCarProfitCfg>.Instance.GetProfit(this.level);
    }

    public void PlayAnimation(int state)
    {
        // States 0, 1 and 2 play dancing, forward and quick dig; any other value leaves the
        // animator as it is.
        switch (state)
        {
            case 0:
                anim.Play("dancing");
                break;

            case 1:
                anim.Play("forward");
                break;

            case 2:
                anim.Play("quick dig");
                break;
        }
    }
}

public class TransformInfo
{
    private static float scaleFactor = 0.7f;
    public Vector3 pos;
    public Vector3 angle;
    public Vector3 scale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
    public int beUsed;

    /// <summary>
    /// Two infos with the same pos count as equal even when angle, scale or beUsed differ.
    /// </summary>
    public static bool Equal(TransformInfo t1, TransformInfo t2)
    {
        return (t1.pos == t2.pos);
    }
    
}
