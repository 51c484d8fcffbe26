using UnityEngine;

/// <summary>
/// This has no behaviour: Update is empty.
/// </summary>
public class ResourceCheck : MonoBehaviour
{

    // Update is called once per frame
    public void Update()
    {
    }
}
