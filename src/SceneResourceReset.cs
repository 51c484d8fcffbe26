/*
 * Restores the stored local position and scale whenever the object is disabled, so it reappears in
 * its default state when enabled again.
 */
using UnityEngine;

public class SceneResourceReset : MonoBehaviour
{
    public Vector3 DefaultPosition;
    public Vector3 DefaultScale;

    private void OnDisable()
    {
        if (DefaultPosition != null)
        {
            transform.localPosition = DefaultPosition;
        }
        if (DefaultScale != null)
        {
            transform.localScale = DefaultScale;
        }
    }
}
